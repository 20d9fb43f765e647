/*
 * Lists the device's routes, records which ones the user ticks by route id, and on the delete
 * command marks each ticked route as deleted by the current user, saves it through the repository
 * and takes it off the list. The view calls SetDeleteRouteList for each route box and
 * PerformSelectAllSelection for the select-all box. Both feed the same id set, and that set
 * decides whether the delete button is enabled.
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
    /// View model of DeleteRoutesView: the routes on the device, ticked to delete. A deleted route
    /// stays in the database, marked as deleted by the user, until its retention period is over;
    /// RestoreDeletedRoutesView brings it back.
    /// </summary>
    public class DeleteRoutesViewModel : ViewModelBase
    {
        private readonly IAppSettings m_AppSettings;
        private readonly IRepository m_Repository;

        /// <summary>
        /// The ids of the ticked routes.
        /// </summary>
        private readonly HashSet<string> m_SelectedRouteIds = new HashSet<string>();

        /// <summary>
        /// Backs the select-all box; DeleteRoutes clears it after a successful delete.
        /// </summary>
        private bool m_SelectAllChecked;

        [PreferredConstructor]
        public DeleteRoutesViewModel(IMobileNavigationService navigationService,
                                     ITelemetryManager telemetryManager,
                                     IDialogs dialog,
                                     IAppSettings appSettings,
                                     IRepository repository) : base(navigationService, telemetryManager, dialog)
        {
            m_AppSettings = appSettings;
            m_Repository = repository;
            // Sorted once here by display id, with file id breaking ties; later deletes only
            // remove items, so the order holds without sorting again.
            Routes = new ObservableCollection<Route>(m_Repository.GetRoutes().OrderBy(r => r.DisplayId).ThenBy(r => r.FileId));
            DeleteRoutesCommand = new RelayCommand(DeleteRoutes);
        }

        public ObservableCollection<Route> Routes { get; }

        public ICommand DeleteRoutesCommand { get; }

        /// <summary>
        /// Enabled while at least one id is ticked; every change to the id set raises this
        /// property's change by hand, as SetDeleteRouteList and DeleteRoutes do.
        /// </summary>
        public bool IsEnabledDeleteBtn => m_SelectedRouteIds.Count > 0;

        public bool SelectAllChecked
        {
            get => m_SelectAllChecked;
            set => Set(ref m_SelectAllChecked, value);
        }

        /// <summary>
        /// A route's box was ticked or cleared.
        /// </summary>
        public void SetDeleteRouteList(string displayId, string fileId, string id, bool isChecked)
        {
            if (isChecked)
            {
                // Ticking the same route twice keeps a single entry, and clearing an id that is
                // not present does nothing; displayId and fileId are not used here.
                m_SelectedRouteIds.Add(id);
            }
            else
            {
                m_SelectedRouteIds.Remove(id);
            }
            RaisePropertyChanged(nameof(IsEnabledDeleteBtn));
        }

        /// <summary>
        /// Ticks or clears every route.
        /// </summary>
        public void PerformSelectAllSelection(bool isChecked)
        {
            SelectAllChecked = isChecked;
            foreach (var route in Routes)
            {
                // Sets each item's own tick so its box shows the new state, then records the id
                // through the same path as a single tick.
                route.IsSelected = isChecked;
                SetDeleteRouteList(route.DisplayId, route.FileId, route.Id, isChecked);
            }
        }

        /// <summary>
        /// Marks the ticked routes deleted by this user now, and takes them off the list.
        /// </summary>
        private void DeleteRoutes()
        {
            // Hides the back button while routes are written; the finally block shows it again
            // even when an update throws.
            Messenger.Default.Send(new HideBackButtonEvent(true));
            try
            {
                // ToList copies the matching routes first, because the loop removes them from
                // Routes, and changing a collection while enumerating it throws.
                foreach (var route in Routes.Where(r => m_SelectedRouteIds.Contains(r.Id)).ToList())
                {
                    route.IsRouteDeleted = RouteDeleteType.ManualByUser;
                    route.IsRouteDeletedManual = true;
                    route.RouteDeletedDateTime = DateTime.Now;
                    route.RouteDeletedByUser = m_AppSettings.UserName;
                    route.IsSelected = false;
                    // Each route is saved before it leaves the list; if an update throws, the
                    // routes already handled stay deleted and removed, and the rest stay ticked.
                    m_Repository.UpdateRoute(route);
                    Routes.Remove(route);
                }
                // Reached only when every update succeeded: clears the ticks and the select-all
                // box, then disables the button.
                m_SelectedRouteIds.Clear();
                SelectAllChecked = false;
                RaisePropertyChanged(nameof(IsEnabledDeleteBtn));
                RefreshData(m_Repository);
            }
            catch (Exception ex)
            {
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
