/*
 * Lists the fully loaded, completed routes for this device so the user can flag which ones to
 * resequence by read order, and keeps a select-all box in step with those flags. On appearing, the
 * routes are loaded and filtered, then the view model subscribes to each route's change events.
 * Toggling a route's resequence flag writes that route back to the repository and re-evaluates the
 * select-all state. The same list is unsubscribed on disappearing, and a bulk select sets and
 * saves the flag on every listed route.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Ioc;

using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Properties;

namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
    public class ReseqByReadOrderSelectViewModel : ViewModelBase
    {
        #region Private Members

        private readonly IRepository m_Repository;
        private List<Route> m_Routes;
        private readonly IAppSettings  m_AppSettings;
        private bool m_SelectAllChecked;
        private bool m_haveMultipleRoutesThatCanBeResequenced;
        private bool m_noRoutesFound;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ReseqByReadOrderSelectViewModel" /> class.
        /// </summary>
        /// <param name="navigationService">The navigation service.</param>
        /// <param name="telemetryManager">The telemetry manager.</param>
        /// <param name="dialogs">The dialogs.</param>
        /// <param name="repository">The repository service.</param>
        /// <param name="appSettings">The app settings.</param>
        public ReseqByReadOrderSelectViewModel(IMobileNavigationService navigationService, ITelemetryManager telemetryManager, IDialogs dialogs, IRepository repository, IAppSettings appSettings) :
            base(navigationService, telemetryManager, dialogs)
        {
            m_Repository = repository;
            m_AppSettings = appSettings;
            m_Routes = new List<Route>();
        }

        #endregion

        #region Public Methods
		/// <summary>
		/// Notifies the view model that it is appearing on the screen. This is called AFTER the view appears on the device.
		/// </summary>
		public override async Task OnAppearing()
		{
            await base.OnAppearing();
            // Routes are loaded first because the subscription loop below walks the list that
            // GetRouteData assigns.
            await GetRouteData();
            foreach (var route in Routes)
            {
                route.PropertyChanged += RVM_PropertyChanged;
            }
            ComputeSelectAllCheckBoxSetting();
        }

        /// <summary>
        /// Called when [disappearing].
        /// </summary>
        public override Task OnDisappearing()
        {
            // Detaches from the same list OnAppearing subscribed to, since Routes is only replaced
            // by GetRouteData.
            foreach (var route in Routes)
            {
                route.PropertyChanged -= RVM_PropertyChanged;
            }
            return base.OnDisappearing();
        }

		public string Title => Resources.ResequenceByReadOrder_Title;

		#endregion

        #region Private Methods

        private void RVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the resequence flag is persisted here; any other property change on a route is
            // ignored.
            if (e.PropertyName == "ResequenceByReadOrder")
            {
                m_Repository.UpdateRoute(sender as Route);
                ComputeSelectAllCheckBoxSetting();
            }
            return;
        }

        /// <summary>
        /// A mixed selection leaves the box unchanged: with three routes and two flagged, neither
        /// branch fires. An empty list sets it to false, because All is true for an empty sequence
        /// and the first branch returns.
        /// </summary>
        private void ComputeSelectAllCheckBoxSetting()
        {
            if (Routes.All(x => x.ResequenceByReadOrder == false))
            {
                SelectAllChecked = false;
                return;
            }

            if (Routes.All(x => x.ResequenceByReadOrder == true))
            {
                SelectAllChecked = true;
            }
            return;
        }

        /// <summary>
        /// Assigns through the Routes setter, so bindings are notified of the replaced list.
        /// </summary>
        internal async Task GetRouteData()
        {
            Routes = await GetListOfCompletedRoutes();
        }


        public bool HaveMultipleRoutesThatCanBeResequenced
        {
            get { return m_haveMultipleRoutesThatCanBeResequenced; }
            set { Set(ref m_haveMultipleRoutesThatCanBeResequenced, value); }
        }
        
        private async Task<List<Route>> GetListOfCompletedRoutes()
        {
            var returnList = new List<Route>();

            var routes = m_Repository.GetRoutes();
            var currentModelManager = SimpleIoc.Default.GetInstance<ICurrentModelManager>();

            // Device ids match case-insensitively under the current culture, and sorting by
            // DisplayId then FileId fixes the order shown.
            foreach (var route in routes.Where(p => p.DeviceId.Equals(m_AppSettings.DeviceId, StringComparison.CurrentCultureIgnoreCase))
                                        .OrderBy(x => x.DisplayId)
                                        .ThenBy(x => x.FileId))
            {
                // Get the RouteHelper processed models
                var routeHelper = currentModelManager.RouteHelpers.Find(x => x.Model.Id == route.Id);

                // Routes without a matching helper, or not entirely loaded, are skipped.
                // IsRouteComplete is read only after the helper is initialized with the route.
                if (routeHelper != null)
                {
                    if (route.IsEntireRouteLoaded)
                    {
                        await routeHelper.Initialize(route);

                        if (route.IsRouteComplete)
                        {
                            returnList.Add(route);
                        }
                    }
                }
            }

            // For example, two completed routes give true and false, one gives false and false,
            // and none gives false and true.
            HaveMultipleRoutesThatCanBeResequenced = returnList.Count > 1;
            NoRoutesFound = returnList.Count < 1;

            return returnList;
        }

        public bool NoRoutesFound
        {
            get { return m_noRoutesFound; }
            set { Set(ref m_noRoutesFound, value); }
        }

        /// <summary>
        /// Environment.NewLine fills the resource's first format placeholder.
        /// </summary>
        public string NoRoutesFoundText => String.Format(Resources.ReseqByReadOrder_NoRoutesFound, Environment.NewLine);

        #endregion

        #region Binding Properties

        //UI binding properties
        public List<Route> Routes
        {
            get { return m_Routes; }
            set { Set(ref m_Routes, value); }
        }

        public bool SelectAllChecked
        {
            get { return m_SelectAllChecked; }
            set
            {
                Set(ref m_SelectAllChecked, value);
            }
        }
        /// <summary>
        /// Sets and saves the flag on each listed route in turn; SelectAllChecked itself is not
        /// assigned here.
        /// </summary>
        public void PerformSelectAllSelection(bool value)
        {
            foreach (var route in Routes)
            {
                route.ResequenceByReadOrder = value;
                m_Repository.UpdateRoute(route);
            }

            return;
        }
        #endregion

    }
}
