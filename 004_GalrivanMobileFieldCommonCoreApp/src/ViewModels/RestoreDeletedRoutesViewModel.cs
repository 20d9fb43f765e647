/*
 * Lists the deleted routes that the repository still holds, sorted by display id and then by file
 * id and copied into RouteBackupInfo rows. The ticks on those rows are tracked as a set of route
 * ids. Ticks are made one at a time through SetRestoreDeletedRouteList or all at once through
 * PerformSelectAllSelection. The restore command writes each ticked route back as not deleted,
 * removes its row, and then clears the selection and refreshes the shared data.
 */
namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows.Input;
    using GalaSoft.MvvmLight.Command;
    using GalaSoft.MvvmLight.Ioc;
    using GalaSoft.MvvmLight.Messaging;
    using Galrivan.Mobile.Common.Data;
    using Galrivan.Mobile.Common.Enumerations;
    using Galrivan.Mobile.Common.Repository;
    using Galrivan.Mobile.Field.Common.CoreApplication.Events;
    using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;

    /// <summary>
    /// View model of RestoreDeletedRoutesView: the deleted routes still kept on the device, each as
    /// its RouteBackupInfo row, ticked to restore.
    /// </summary>
    public class RestoreDeletedRoutesViewModel : ViewModelBase
    {
        private readonly IRepository m_Repository;

        /// <summary>
        /// The ids of the ticked routes.
        /// </summary>
        private readonly HashSet<string> m_SelectedRouteIds = new HashSet<string>();

        /// <summary>
        /// Backs the select-all box, and is reset to false after a restore.
        /// </summary>
        private bool m_SelectAllChecked;

        [PreferredConstructor]
        public RestoreDeletedRoutesViewModel(IMobileNavigationService navigationService,
                                             ITelemetryManager telemetryManager,
                                             IDialogs dialog,
                                             IRepository repository) : base(navigationService, telemetryManager, dialog)
        {
            m_Repository = repository;
            // The routes are read once, here, so the list changes afterwards only when restored
            // rows are removed.
            Routes = new ObservableCollection<RouteBackupInfo>(m_Repository.GetDeletedRoutesToRestore()
                .OrderBy(r => r.DisplayId).ThenBy(r => r.FileId)
                .Select(r => new RouteBackupInfo
                {
                    RouteId = r.Id,
                    RouteDisplayId = r.DisplayId,
                    FileId = r.FileId,
                    ScheduledReadDate = r.ScheduledReadDate,
                    IsRouteDeleted = r.IsRouteDeleted,
                    PercentComplete = r.PercentComplete,
                    RouteDeletedByUser = r.RouteDeletedByUser,
                    RouteDeletedDateTime = r.RouteDeletedDateTime
                }));
            RestoreDeletedRoutesCommand = new RelayCommand(RestoreDeletedRoutes);
        }

        public ObservableCollection<RouteBackupInfo> Routes { get; }

        public ICommand RestoreDeletedRoutesCommand { get; }

        public bool SelectAllChecked
        {
            get => m_SelectAllChecked;
            set => Set(ref m_SelectAllChecked, value);
        }

        /// <summary>
        /// A route's box was ticked or cleared.
        /// </summary>
        public void SetRestoreDeletedRouteList(string displayId, string fileId, string id, bool isChecked)
        {
            // The set is keyed by the route id alone. A repeated tick adds nothing, and clearing
            // an id that is not in the set does nothing.
            if (isChecked)
            {
                m_SelectedRouteIds.Add(id);
            }
            else
            {
                m_SelectedRouteIds.Remove(id);
            }
        }

        /// <summary>
        /// Ticks or clears every route.
        /// </summary>
        public void PerformSelectAllSelection(bool isChecked)
        {
            SelectAllChecked = isChecked;
            foreach (var route in Routes)
            {
                // The row's IsSelected is set as well as the id set, so the rows' boxes follow the
                // select-all box.
                route.IsSelected = isChecked;
                SetRestoreDeletedRouteList(route.RouteDisplayId, route.FileId, route.RouteId, isChecked);
            }
        }

        /// <summary>
        /// Clears the deleted mark of the ticked routes, and takes them off the list.
        /// </summary>
        private void RestoreDeletedRoutes()
        {
            // The back button is hidden while routes are written and shown again in finally, even
            // when a write throws.
            Messenger.Default.Send(new HideBackButtonEvent(true));
            try
            {
                // The rows are copied with ToList because Routes.Remove inside the loop would
                // otherwise change the collection being enumerated.
                foreach (var row in Routes.Where(r => m_SelectedRouteIds.Contains(r.RouteId)).ToList())
                {
                    var route = m_Repository.GetRoute(row.RouteId);
                    // Both the delete type and the manual flag are cleared before the route is
                    // saved.
                    route.IsRouteDeleted = RouteDeleteType.NotDeleted;
                    route.IsRouteDeletedManual = false;
                    m_Repository.UpdateRoute(route);
                    Routes.Remove(row);
                }
                // These lines run only if every route was written. After a failure, routes already
                // restored stay restored and off the list, and the selection is kept.
                m_SelectedRouteIds.Clear();
                SelectAllChecked = false;
                RefreshData(m_Repository);
            }
            catch (Exception ex)
            {
                // The exception is tracked, and its message is shown to the user.
                m_TelemetryManager.TrackManagedException(ex, true);
                Dialogs.AlertAsync(ex.Message);
            }
            finally
            {
                Messenger.Default.Send(new HideBackButtonEvent(false));
            }
        }
    }
}
