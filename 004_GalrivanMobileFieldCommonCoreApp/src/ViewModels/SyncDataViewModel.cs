/*
 * Runs the device's exchanges with the head-end: a full synchronise that keeps or gives up routes,
 * a manual unload of every route, and a push-only background sync. It also offers navigation to
 * the manual load, delete and restore pages. The full synchronise and the manual unload share
 * RunSessionAsync, which shows IsLoading and refreshes the local data and the licence only when
 * the response is OK. The background sync uses its own running flag and only pushes data. Any
 * failure or exception is tracked, where it is an exception, and shown as an alert.
 */
namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using GalaSoft.MvvmLight.Command;
    using GalaSoft.MvvmLight.Ioc;
    using Galrivan.Mobile.Common.Data;
    using Galrivan.Mobile.Common.DataStructures;
    using Galrivan.Mobile.Common.Repository;
    using Galrivan.Mobile.Field.Common.CoreApplication.AppControllers;
    using Galrivan.Mobile.Field.Common.CoreApplication.Auth;
    using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
    using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
    using Galrivan.Mobile.Field.Common.CoreApplication.Properties;
    using Galrivan.Mobile.Field.Common.CoreApplication.ServerCommunications;

    /// <summary>
    /// View model of SyncDataView: synchronise with the head-end (adding or deleting routes), open
    /// the manual load, delete and restore pages, unload the routes, and push the changes in the
    /// background.
    /// </summary>
    public class SyncDataViewModel : ViewModelBase
    {
        private readonly IServerCommunicationController m_ServerCommunicationController;
        private readonly IAppSettings m_AppSettings;
        private readonly IRepository m_Repository;
        private readonly ILicenseCheck m_LicenseCheck;
        private readonly IAuthTokenHelper m_AuthTokenHelper;

        /// <summary>
        /// This is separate from IsLoading, so the background sync shows its own busy state and not
        /// the full-page one.
        /// </summary>
        private bool m_IsBackgroundSyncRunning;

        [PreferredConstructor]
        public SyncDataViewModel(IMobileNavigationService navigationService,
                                 ITelemetryManager telemetryManager,
                                 IDialogs dialog,
                                 IServerCommunicationController serverCommunicationController,
                                 IAppSettings appSettings,
                                 IRepository repository,
                                 ILicenseCheck licenseCheck,
                                 IAuthTokenHelper authTokenHelper) : base(navigationService, telemetryManager, dialog)
        {
            m_ServerCommunicationController = serverCommunicationController;
            m_AppSettings = appSettings;
            m_Repository = repository;
            m_LicenseCheck = licenseCheck;
            m_AuthTokenHelper = authTokenHelper;
            // These two buttons differ only in deleteRoutes: false keeps the routes on the device,
            // and true gives them up.
            SyncDataAdd = new RelayCommand(async () => await SynchronizeAsync(false));
            SyncDataDelete = new RelayCommand(async () => await SynchronizeAsync(true));
            ManualLoadCommandAdd = new RelayCommand(() => m_NavigationService.NavigateTo(ViewConstants.ManualLoadDataView));
            // The manual load page is opened with the parameter true for the delete variant and
            // with no parameter for the add one.
            ManualLoadCommandDelete = new RelayCommand(() => m_NavigationService.NavigateTo(ViewConstants.ManualLoadDataView, true));
            ManualUnloadLoadCommand = new RelayCommand(async () => await ManualUnloadAsync());
            DeleteRoutesCommand = new RelayCommand(() => m_NavigationService.NavigateTo(ViewConstants.DeleteRoutesView));
            RestoreDeletedRoutesCommand = new RelayCommand(() => m_NavigationService.NavigateTo(ViewConstants.RestoreDeletedRoutesView));
            // This command runs only BackgroundSyncAsync. The page shows its button only on
            // devices whose id starts with "TESTIT".
            BackgroundSyncCommand = new RelayCommand(async () => await BackgroundSyncAsync());
        }

        public ICommand SyncDataAdd { get; }

        public ICommand SyncDataDelete { get; }

        public ICommand ManualLoadCommandAdd { get; }

        public ICommand ManualLoadCommandDelete { get; }

        public ICommand ManualUnloadLoadCommand { get; }

        public ICommand DeleteRoutesCommand { get; }

        public ICommand RestoreDeletedRoutesCommand { get; }

        public ICommand BackgroundSyncCommand { get; }

        /// <summary>
        /// The Background Sync button is for test devices only.
        /// </summary>
        public bool EnableTestBackgroundSyncButton => m_AppSettings.DeviceId.StartsWith("TESTIT");

        public bool IsBackgroundSyncRunning
        {
            get => m_IsBackgroundSyncRunning;
            set => Set(ref m_IsBackgroundSyncRunning, value);
        }

        /// <summary>
        /// When and how the device last synchronised; empty before the first sync.
        /// </summary>
        public string LastSyncText => m_AppSettings.LastSyncTimeTicks == 0
            ? string.Empty
            : string.Format(Resources.SyncDataView_LastSync, m_AppSettings.LastSyncType, new DateTime(m_AppSettings.LastSyncTimeTicks, DateTimeKind.Utc).ToLocalTime());

        /// <summary>
        /// Sends the reads of the routes on the device and takes the head-end's routes; deleteRoutes
        /// gives up the routes on the device.
        /// </summary>
        public Task SynchronizeAsync(bool deleteRoutes)
        {
            return RunSessionAsync(() => m_ServerCommunicationController.SynchronizeDataAsync(m_AppSettings.DeviceId, deleteRoutes));
        }

        /// <summary>
        /// Sends the reads of every route on the device and gives the routes up.
        /// </summary>
        private Task ManualUnloadAsync()
        {
            // The route list is captured before the session starts. It holds only the id, display
            // id and file id of each route.
            var routes = m_Repository.GetRoutes().Select(r => new RouteBaseInfo { Id = r.Id, DisplayId = r.DisplayId, FileId = r.FileId }).ToList();
            // The false here is passed through unchanged to PushSelectedDataAsync.
            return RunSessionAsync(() => m_ServerCommunicationController.PushSelectedDataAsync(routes, false));
        }

        private async Task RunSessionAsync(Func<Task<SynchronizeResponse>> session)
        {
            // It is set before the session starts and reset in finally, so the busy state clears
            // after success, failure or an exception.
            IsLoading = true;
            try
            {
                // The delegate is called here, so any exception from the controller lands in the
                // catch below.
                var response = await session();
                if (response.IsOk)
                {
                    // The data is refreshed only when the response is OK. A failed response leaves
                    // the local data, the last-sync text and the licence unchanged.
                    RefreshData(m_Repository);
                    AppDataController.Instance.RefreshData();
                    RaisePropertyChanged(nameof(LastSyncText));
                    // The licence is asked for again after each sync.
                    await m_LicenseCheck.SetLicenseStatus(m_AuthTokenHelper, m_ServerCommunicationController);
                }
                else
                {
                    // The controller's error message is shown under the sync-failed title.
                    await Dialogs.AlertAsync(response.ErrorMessage, Resources.SyncDataView_Failed);
                }
            }
            catch (Exception ex)
            {
                // The exception is tracked, and its message is shown under the same title as a
                // failed response. A failure in the licence check ends up here too.
                m_TelemetryManager.TrackManagedException(ex, true);
                await Dialogs.AlertAsync(ex.Message, Resources.SyncDataView_Failed);
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// Sends what changed since the last sync without taking routes.
        /// </summary>
        private async Task BackgroundSyncAsync()
        {
            // IsLoading is never set here, so the full-page busy state does not appear during a
            // background sync.
            IsBackgroundSyncRunning = true;
            try
            {
                // A true result counts as success. No routes are taken, so the repository data is
                // not refreshed; only the last-sync text and the licence are updated.
                if (await m_ServerCommunicationController.PushDataAsync())
                {
                    RaisePropertyChanged(nameof(LastSyncText));
                    // The licence is asked for again after each sync.
                    await m_LicenseCheck.SetLicenseStatus(m_AuthTokenHelper, m_ServerCommunicationController);
                }
                else
                {
                    // When the push returns false, the sync-failed text is the alert's only
                    // content.
                    await Dialogs.AlertAsync(Resources.SyncDataView_Failed);
                }
            }
            catch (Exception ex)
            {
                m_TelemetryManager.TrackManagedException(ex, true);
                await Dialogs.AlertAsync(ex.Message, Resources.SyncDataView_Failed);
            }
            finally
            {
                IsBackgroundSyncRunning = false;
            }
        }
    }
}
