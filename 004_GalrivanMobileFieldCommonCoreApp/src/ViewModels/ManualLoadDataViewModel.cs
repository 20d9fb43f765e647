namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using GalaSoft.MvvmLight.Command;
    using GalaSoft.MvvmLight.Ioc;
    using GalaSoft.MvvmLight.Messaging;
    using Galrivan.Mobile.Common.DataStructures;
    using Galrivan.Mobile.Common.Enumerations;
    using Galrivan.Mobile.Common.Repository;
    using Galrivan.Mobile.Field.Common.CoreApplication.AppControllers;
    using Galrivan.Mobile.Field.Common.CoreApplication.Events;
    using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
    using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
    using Galrivan.Mobile.Field.Common.CoreApplication.Properties;
    using Xamarin.Forms;

    /// <summary>
    /// View model of ManualLoadDataView: the route ids typed to load, each with its filter and split
    /// (edited on the page's edit view), loaded from the head-end in one manual load; with
    /// DeleteUnprocessedRoutes the routes on the device with nothing processed are given up.
    /// </summary>
    public class ManualLoadDataViewModel : ViewModelBase
    {
        private readonly IServerCommunicationController m_ServerCommunicationController;
        private readonly IAppSettings m_AppSettings;
        private readonly IRepository m_Repository;

        /// <summary>
        /// The load settings of each route in Routes.
        /// </summary>
        private readonly Dictionary<string, CommSessionInfo> m_Sessions = new Dictionary<string, CommSessionInfo>();

        private bool m_DeleteUnprocessedRoutes;
        private bool m_IsEditViewVisible;
        private string m_RouteId;
        private string m_SelectedRouteId;
        private string m_EditedRouteId;
        private WorkFilterType m_FilterSelection;
        private SplitTypes m_SplitSelection;
        private string m_SplitBegin;
        private string m_SplitEnd;
        private ObservableCollection<string> m_Routes = new ObservableCollection<string>();

        [PreferredConstructor]
        public ManualLoadDataViewModel(IMobileNavigationService navigationService,
                                       ITelemetryManager telemetryManager,
                                       IDialogs dialog,
                                       IServerCommunicationController serverCommunicationController,
                                       IAppSettings appSettings,
                                       IRepository repository) : base(navigationService, telemetryManager, dialog)
        {
            m_ServerCommunicationController = serverCommunicationController;
            m_AppSettings = appSettings;
            m_Repository = repository;
            AddRouteIdandSetfocusCommand = new RelayCommand<Entry>(entry => SetupRouteListandFocus(RouteId, entry));
            ManualLoadCommand = new RelayCommand<bool>(async deleteRoutes => await ManualLoadAsync(deleteRoutes), deleteRoutes => LoadButtonEnabled);
        }

        /// <summary>
        /// The route ids to load (the page's list binds it both ways).
        /// </summary>
        public ObservableCollection<string> Routes
        {
            get => m_Routes;
            set => Set(ref m_Routes, value);
        }

        public ICommand AddRouteIdandSetfocusCommand { get; }

        /// <summary>
        /// Loads the routes; its parameter is DeleteRoutes. It can run while LoadButtonEnabled.
        /// </summary>
        public RelayCommand<bool> ManualLoadCommand { get; }

        public ImageSource SyncIcon => ImageSourceHelper.FromFile("Refresh.png");

        public string Title => DeleteUnprocessedRoutes ? Resources.ManualLoadDataView_TitleDelete : Resources.ManualLoadDataView_Title;

        public bool DeleteButtonEnabled { get; set; }

        public bool DeleteUnprocessedRoutes
        {
            get => m_DeleteUnprocessedRoutes;
            set
            {
                if (Set(ref m_DeleteUnprocessedRoutes, value))
                {
                    RaisePropertyChanged(nameof(DeleteRoutes));
                    RaisePropertyChanged(nameof(Title));
                }
            }
        }

        public bool DeleteRoutes => DeleteUnprocessedRoutes;

        /// <summary>
        /// Whether the routes can be loaded: a route is listed and no load runs. The page's load
        /// button takes it from ManualLoadCommand.
        /// </summary>
        public bool LoadButtonEnabled => Routes.Count > 0 && !IsLoading;

        public bool IsEditViewVisible
        {
            get => m_IsEditViewVisible;
            set => Set(ref m_IsEditViewVisible, value);
        }

        /// <summary>
        /// The route id being typed.
        /// </summary>
        public string RouteId
        {
            get => m_RouteId;
            set => Set(ref m_RouteId, value);
        }

        /// <summary>
        /// The edit view's route id.
        /// </summary>
        public string SelectedRouteId
        {
            get => m_SelectedRouteId;
            set => Set(ref m_SelectedRouteId, value);
        }

        public WorkFilterType FilterSelection
        {
            get => m_FilterSelection;
            set => Set(ref m_FilterSelection, value);
        }

        public SplitTypes SplitSelection
        {
            get => m_SplitSelection;
            set
            {
                if (Set(ref m_SplitSelection, value))
                {
                    RaisePropertyChanged(nameof(SplitEntryEnabled));
                }
            }
        }

        public bool SplitEntryEnabled => SplitSelection != SplitTypes.NoSplit;

        public string SplitBegin
        {
            get => m_SplitBegin;
            set => Set(ref m_SplitBegin, value);
        }

        public string SplitEnd
        {
            get => m_SplitEnd;
            set => Set(ref m_SplitEnd, value);
        }

        /// <summary>
        /// Shows the current state of the list and its buttons.
        /// </summary>
        public void Refresh()
        {
            RaisePropertyChanged(nameof(DeleteButtonEnabled));
            RaisePropertyChanged(nameof(LoadButtonEnabled));
            ManualLoadCommand.RaiseCanExecuteChanged();
            RaisePropertyChanged(nameof(Title));
        }

        /// <summary>
        /// Adds the typed route (once, with no filter and no split) and gives the entry the focus
        /// again for the next one.
        /// </summary>
        public void SetupRouteListandFocus(string routeId, Entry entry)
        {
            routeId = routeId?.Trim();
            if (!string.IsNullOrEmpty(routeId) && !Routes.Contains(routeId))
            {
                Routes.Add(routeId);
                m_Sessions[routeId] = new CommSessionInfo { RouteID = routeId, FilterName = WorkFilterType.All.ToString(), SplitValue = (int)SplitTypes.NoSplit };
            }
            RouteId = string.Empty;
            entry?.Focus();
            Refresh();
        }

        /// <summary>
        /// Shows the load settings of the selected route in the edit view's fields; null leaves them.
        /// </summary>
        public void UpdateSessionSettings(string routeId)
        {
            if (routeId == null || !m_Sessions.TryGetValue(routeId, out var session))
            {
                return;
            }
            m_EditedRouteId = routeId;
            SelectedRouteId = session.RouteID;
            FilterSelection = Enum.TryParse(session.FilterName, out WorkFilterType filter) ? filter : WorkFilterType.All;
            SplitSelection = (SplitTypes)session.SplitValue;
            SplitBegin = session.SplitBegin;
            SplitEnd = session.SplitEnd;
        }

        public void DeleteRouteEntry(string routeId)
        {
            Routes.Remove(routeId);
            m_Sessions.Remove(routeId);
            Refresh();
        }

        /// <summary>
        /// Opens the edit view on the route's load settings; back keeps what was set there.
        /// </summary>
        public void ManualLoadEditView(string routeId)
        {
            UpdateSessionSettings(routeId);
            IsEditViewVisible = m_EditedRouteId == routeId;
        }

        public override bool OnBackButtonPressed()
        {
            if (!IsEditViewVisible)
            {
                return base.OnBackButtonPressed();
            }
            SaveEditedSession();
            IsEditViewVisible = false;
            Refresh();
            return true;
        }

        private void SaveEditedSession()
        {
            var routeId = SelectedRouteId?.Trim();
            if (string.IsNullOrEmpty(routeId))
            {
                return;
            }
            var session = new CommSessionInfo
            {
                RouteID = routeId,
                FilterName = FilterSelection.ToString(),
                SplitValue = (int)SplitSelection,
                SplitBegin = SplitEntryEnabled ? SplitBegin : null,
                SplitEnd = SplitEntryEnabled ? SplitEnd : null
            };
            int index = Routes.IndexOf(m_EditedRouteId);
            m_Sessions.Remove(m_EditedRouteId);
            if (routeId != m_EditedRouteId && Routes.Contains(routeId))
            {
                Routes.RemoveAt(index);
            }
            else
            {
                Routes[index] = routeId;
            }
            m_Sessions[routeId] = session;
        }

        /// <summary>
        /// Loads the listed routes from the head-end; deleteRoutes gives up the routes on the device
        /// with nothing processed. The server's message is shown when it can't load them.
        /// </summary>
        public async Task ManualLoadAsync(bool deleteRoutes)
        {
            IsLoading = true;
            Refresh();
            Messenger.Default.Send(new HideBackButtonEvent(true));
            try
            {
                var unprocessed = deleteRoutes
                    ? m_Repository.GetRoutes().Where(r => m_Repository.GetRouteProcessedCount(r) == 0).Select(r => new RouteBaseInfo { Id = r.Id, DisplayId = r.DisplayId, FileId = r.FileId }).ToList()
                    : new List<RouteBaseInfo>();
                var routes = Routes.Select(r => m_Sessions[r]).ToList();
                var response = await m_ServerCommunicationController.ManuallySynchronizeDataAsync(m_AppSettings.DeviceId, deleteRoutes, routes, unprocessed);
                if (response.IsOk)
                {
                    RefreshData(m_Repository);
                    AppDataController.Instance.RefreshData();
                    Routes.Clear();
                    m_Sessions.Clear();
                    m_NavigationService.GoBack();
                }
                else
                {
                    await Dialogs.AlertAsync(response.ErrorMessage, Resources.SyncDataView_Failed);
                }
            }
            catch (Exception ex)
            {
                m_TelemetryManager.TrackManagedException(ex, true);
                await Dialogs.AlertAsync(ex.Message, Resources.SyncDataView_Failed);
            }
            finally
            {
                Messenger.Default.Send(new HideBackButtonEvent(false));
                IsLoading = false;
                Refresh();
            }
        }
    }
}
