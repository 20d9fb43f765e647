/*
 * Backs the incoming-reads list screen. It keeps an observable collection of meter session proxies
 * chosen by the current filter and search text, plus a "(shown of total)" count for the panel
 * title. The filter is reset to Incoming, all categories and route-sequence order in the
 * constructor and again on every OnAppearing, and then ApplySearch rebuilds the list and both
 * counts. While the screen is shown, radio EndpointRead events move or insert endpoints at the top
 * without a full rebuild, and OnDisappearing unsubscribes them. A set of listed ids is kept in
 * step with the collection so those events can tell listed endpoints from new ones.
 */
using GalaSoft.MvvmLight.Command;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Field.Common.CoreApplication.Auth;
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using System.ComponentModel;

namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
    public class IncomingReadsViewModel : RouteDetailViewModelBase
    {
        /// <summary>
        /// Key under which this screen's route selection and filter are stored; passed to both
        /// SetRouteFilterList and SetCurrentFilter so they refer to the same filter.
        /// </summary>
        public const string INCOMINGLIST_FILTER_NAME = "3D3AF988-9CE7-4045-8221-E27EC605F7B3";

        public IncomingReadsViewModel(IMobileNavigationService navigationService, 
			IRepository repository, 
            ICurrentModelManager currentModelManager, 
            IAppSettings appSettings, 
            ITelemetryManager telemetryManager, 
            IDriveByState driveByState, 
            IServerCommunicationController serverCommunicationController, 
            IDialogs dialogs,
            IRadioManager radioManager,
            IRadioHelper radioHelper,
			ICurrentLocationManager currentLocationManager,
			IViewControlFactory controlFactory,
            IAuthTokenHelper authTokenHelper,
            ILicenseCheck licenseCheck,
            IRadioRegistrar radioRegistrar) : base(navigationService,
                repository,
                currentModelManager,
                appSettings,
                telemetryManager,
                serverCommunicationController,
                dialogs,
                driveByState,
                radioManager,
                radioHelper,
                currentLocationManager,
                controlFactory,
                authTokenHelper,
                licenseCheck,
                radioRegistrar)
        {
            // Created once and never replaced, so bindings to EndpointCollection keep pointing at
            // the same list while ApplySearch and EndpointRead change its contents.
            m_completedEndpoints = new ObservableCollection<MeterSessionInfoProxy>();
            AppSettings = appSettings;
            m_RadioManager = radioManager;
            m_CurrentModelManager = currentModelManager;
            m_LicenseCheck = licenseCheck;
            m_DriveByState = driveByState;
            m_RadioHelper = radioHelper;
            m_Repo = repository;
            // ApplyFilter and ClearFilter are awaited inside async lambdas passed as plain
            // actions, so executing those commands starts the work and returns without waiting for
            // it.
            ApplySearchCommand = new RelayCommand(() => { ApplySearchButtonPressed(); });
            ClearSearchCommand = new RelayCommand(() => { ClearSearch(); });
            ApplyFilterCommand = new RelayCommand(async () => { await ApplyFilter(); });
            ClearFilterCommand = new RelayCommand(async () => { await ClearFilter(); });
            SearchExpandCommand = new RelayCommand(ToggleSearchPanel);
            RouteExpandCommand = new RelayCommand(ToggleRoutePanel);
            GoToTopCommand = new RelayCommand(() => { GoToTopOfTheList(); });
            // Loads the route selection stored under this screen's key, then stores the default
            // filter; Wait blocks the constructor until that finishes, so the filter is in place
            // before the view first appears.
            SetRouteFilterList(INCOMINGLIST_FILTER_NAME);
            CurrentModelManager.SetCurrentFilter(INCOMINGLIST_FILTER_NAME, StatusType.Incoming, MeterSessionSearchFields.All, "",
                MeterCategoryFilter.All, ReadMethodFilter.AllFilters, SortType.RouteSequence).Wait();
        }
		
		public RelayCommand ClearSearchCommand { get; set; }
        public RelayCommand ApplySearchCommand { get; set; }
        public ICommand SearchExpandCommand { get; set; }
        public ICommand RouteExpandCommand { get; set; }
        public ICommand GoToTopCommand { get; set; }

        /// <summary>
        /// Each appearance resets the filter to its defaults, copies it into the bindable filter
        /// properties and rebuilds the list. The handlers attached here are removed in
        /// OnDisappearing, so each appearance must be paired with a disappearance or the handlers
        /// would run twice.
        /// </summary>
        public override async Task OnAppearing()
        {
            await base.OnAppearing();

            await CurrentModelManager.SetCurrentFilter(INCOMINGLIST_FILTER_NAME,
                StatusType.Incoming,
                MeterSessionSearchFields.All,
                "",
                MeterCategoryFilter.All,
                ReadMethodFilter.AllFilters,
                SortType.RouteSequence);

			CurrentMeterSessionFilter = CurrentModelManager.CurrentFilter.MeterStatus;
            CurrentMeterCategoryFilter = CurrentModelManager.CurrentFilter.MeterCategory;
            CurrentReadMethodFilter = CurrentModelManager.CurrentFilter.ReadMethod;
            CurrentSortByType = SortType.RouteSequence;
            MeterSessionSearchField = CurrentModelManager.CurrentFilter.SearchField;
            MeterSessionSearchValue = CurrentModelManager.CurrentFilter.SearchText;

            // Syncs the select-all checkbox with the current route checkboxes, then rebuilds the
            // list for the reset filter.
            UpdateSelectAllCheckboxSetting();
			ApplySearch();

			// Subscribed after ApplySearch, so live reads insert into an already built list and id
			// set, and only while the screen is visible.
			m_RadioManager.EndpointRead += EndpointRead;

            // Watching each route item lets checkbox changes refresh the select-all state and
            // FilterRouteText.
            foreach (var item in ActiveRouteList)
            {
                item.PropertyChanged += RouteSelectionChange_PropertyChanged;
            }

            FireFilterPropertyChange();
		}

        public override async Task OnDisappearing()
        {
			// Detaching here stops background reads and route changes from touching this list
			// after the screen is hidden.
			m_RadioManager.EndpointRead -= EndpointRead;

            foreach (var item in ActiveRouteList)
            {
                item.PropertyChanged -= RouteSelectionChange_PropertyChanged;
            }

            await base.OnDisappearing();
        }

        private IRepository m_Repo;
        private readonly IRadioHelper m_RadioHelper;
        private readonly ObservableCollection<MeterSessionInfoProxy> m_completedEndpoints;

        public ObservableCollection<MeterSessionInfoProxy> EndpointCollection { 
            get {
                return m_completedEndpoints;
            }
        }

        /// <summary>
        /// Toggles this screen's side panels, lets the base class apply the chosen filter, then
        /// rebuilds the list; the rebuild comes after the await so it reads whatever filter state
        /// the base step leaves.
        /// </summary>
        protected internal async Task ApplyFilter()
        {
            // close the route panel
            ToggleRoutePanel();
            ToggleFilterPane();

            await base.ApplyFilter();

            ApplySearch();
        }

        /// <summary>
        /// Rebuilds the list for the entered text, then closes the search panel only if it is open.
        /// </summary>
        internal void ApplySearchButtonPressed()
        {
            ApplySearch();
            CollapseSearchPanel();
        }

        /// <summary>
        /// Resets the search to all fields with empty text; ApplySearch then skips SetSearchFilter
        /// and shows the whole filtered list.
        /// </summary>
        internal void ClearSearch()
        {
            SearchByField = MeterSessionSearchFields.All;
            SearchByFieldValue = string.Empty;

            ApplySearch();
        }

        /// <summary>
        /// Restores the default filter: every route checked, status Incoming, all categories and
        /// read methods, route-sequence order and no search. It then applies that filter through
        /// ApplyFilter, which also toggles the panels.
        /// </summary>
        internal async Task ClearFilter()
        {
            // select all
            foreach (var item in ActiveRouteList)
            {
                item.Checked = true;
            }

            CurrentModelManager.CurrentFilter.SelectedAll = true;
            // SelectedRoutes holds the checked route descriptions as a JSON array; since every
            // route was just checked, three active routes give a three-string array.
            CurrentModelManager.CurrentFilter.SelectedRoutes = Newtonsoft.Json.JsonConvert.SerializeObject(
                ActiveRouteList.Where(x => x.Checked).Select(x => x.Description).ToList());

            CurrentMeterSessionFilter = StatusType.Incoming;
            CurrentMeterCategoryFilter = MeterCategoryFilter.All;
            CurrentReadMethodFilter = ReadMethodFilter.AllFilters;
            MeterSessionSearchField = MeterSessionSearchFields.All;
            CurrentSortByType = SortType.RouteSequence;
            MeterSessionSearchValue = string.Empty;

            await ApplyFilter();
        }

        /// <summary>
        /// Toggles only when the panel is open, so calling this on a closed panel does not open it.
        /// </summary>
        private void CollapseSearchPanel()
        {
            if (SearchPanelOpen)
            {
                ToggleSearchPanel();
            }
        }

		public IAppSettings AppSettings { get; set; }

		/// <summary>
		/// Handles a saved read. Only a read that updated a meter session changes the list, and the
		/// list is edited in place rather than rebuilt, so the newest reads appear at the top.
		/// </summary>
		public void EndpointRead(object caller, SaveEndpointReadResult saveResult)
        {
            var updatedEndpointRead = saveResult.EndpointRead;

            if (saveResult.MSIUpdated)
            {
                // The radio manager's endpoint list is keyed by endpoint id combined with market
                // type, so the key is built the same way here; an unknown key leaves the list
                // unchanged.
                var endpointId = WalkByRead.GetEndpointKey(updatedEndpointRead.EndpointId, updatedEndpointRead.MarketType);

				if (m_RadioManager.EndpointList.ContainsKey(endpointId))
                {
                    var valueList = m_RadioManager.EndpointList[endpointId];

                    // the list contains enpdoints both in and out of the view
                    // we need to move endpoints already in the view to the top of the list
                    // and insert others
                    foreach (var item in valueList)
                    {
                        // A listed endpoint moves to index 0 and is not counted again. An unlisted
                        // one is inserted at the top only if it passes both filter and search,
                        // adding one to the shown count, while the total grows for every unlisted
                        // one. Example: one listed and one new matching proxy move (10 of 20) to
                        // (11 of 21).
                        if (m_addedEnpoints.Contains(item.Id))
                        {
                            m_completedEndpoints.Move(m_completedEndpoints.IndexOf(item), 0);
                        }
                        else
                        {
                            if (FilterHelper.MatchesFilter(item, CurrentModelManager.CurrentFilter) &&
                                SearchHelper.MatchesSearch(item, SearchByField, SearchByFieldValue))
                            {
                                m_completedEndpoints.Insert(0, item);
                                m_addedEnpoints.Add(item.Id);
                                ++panelLeftCount;
                            }
                            ++panelRightCount;
                        }
                    }

                    // PanelText is computed from the counts, so it is re-raised after they change.
                    RaisePropertyChanged(() => PanelText);
                }
            }
		}

        /// <summary>
        /// Full rebuild: clears the list and id set, takes the filtered proxies, narrows them by
        /// search text if there is any, counts them, works out the total, then fills the collection
        /// in query order.
        /// </summary>
        internal void ApplySearch()
        {
            IsSearching = true;
            // clear contents
            m_completedEndpoints.Clear();
            m_addedEnpoints.Clear();

            // do a query
            IEnumerable<MeterSessionInfoProxy> readSessionQueryable = CurrentModelManager.FilteredMeterSessionInfoProxyList;

            // add search query
            if (!string.IsNullOrEmpty(SearchByFieldValue))
            {
                // SetSearchFilter replaces the sequence through ref; with empty text the filtered
                // list is used unchanged.
                SearchHelper.SetSearchFilter(SearchByField, SearchByFieldValue, ref readSessionQueryable);
            }

            // The shown count is taken from the same sequence that fills the list below.
            panelLeftCount = readSessionQueryable.Count();

            // With every active route checked, status Incoming, category All and no search text,
            // the total equals the shown count, e.g. (40 of 40). Otherwise the total counts every
            // displayable proxy that was not missed and was read by walk-by or drive-by, e.g. (5
            // of 40) after a search.
            if (CurrentModelManager.ActiveRoutes.Count == ActiveRouteList.Where(x => x.Checked).Count() &&
                CurrentModelManager.CurrentFilter.MeterStatus.Equals(StatusType.Incoming) &&
                CurrentModelManager.CurrentFilter.MeterCategory.Equals(MeterCategoryFilter.All) &&
                string.IsNullOrEmpty(SearchByFieldValue))
            {
                panelRightCount = panelLeftCount;
            }
            else
            {
                panelRightCount = m_CurrentModelManager.DisplayableMeterSessionInfoProxyList
                    .Count(x => !x.ReadStatus.Equals(MeterReadStatus.Missed) && 
                                (x.ReadMethod.Equals(ReadMethod.WalkBy) || x.ReadMethod.Equals(ReadMethod.DriveBy)));
            }

            // update the list
            foreach (var item in readSessionQueryable)
            {
                m_completedEndpoints.Add(item);
                m_addedEnpoints.Add(item.Id);
            }

            // The HasSearchResults setter re-raises DisplaySearchFailedMessage when the value
            // changes.
            HasSearchResults = m_completedEndpoints.Count > 0;
            RaisePropertyChanged(() => PanelText);
            IsSearching = false;
        }

        MeterSessionSearchFields m_SearchByField;

        public MeterSessionSearchFields SearchByField
        {
            get { return m_SearchByField; }
            set { Set(ref m_SearchByField, value); }
        }

        string m_SearchByFieldValue;

        public string SearchByFieldValue
        {
            get { return m_SearchByFieldValue; }
            set
            {
                Set(ref m_SearchByFieldValue, value);
                // DisplaySearchFailedMessage depends on this text, so it is re-raised on every
                // change.
                RaisePropertyChanged(() => DisplaySearchFailedMessage);
            }
        }

        List<StatusType> m_statusTypes;

        public List<StatusType> StatusTypeList
        {
            get
            {
                // Built on first read and reused, with the three fixed status choices Incoming,
                // Done and Missed.
                if (m_statusTypes == null)
                {
                    m_statusTypes = new List<StatusType> { StatusType.Incoming, StatusType.Done, StatusType.Missed };
                }
                return m_statusTypes;
            }
        }

        /// <summary>
        /// True only when search text is present and the last rebuild found nothing; empty or null
        /// text always gives false.
        /// </summary>
        public bool DisplaySearchFailedMessage
        {
            get
            {
                var returnValue = false;
                if (!string.IsNullOrEmpty(SearchByFieldValue))
                {
                    returnValue = !HasSearchResults && SearchByFieldValue.Length > 0;
                }
                return returnValue;
            }
        }

        private readonly IDriveByState m_DriveByState;
        private readonly IRadioManager m_RadioManager;
        private readonly ILicenseCheck m_LicenseCheck;
        public readonly ICurrentModelManager m_CurrentModelManager;

        private bool m_HasSearchResults;
        public bool HasSearchResults
        {
            get { return m_HasSearchResults; }
            set
            {
                // Set returns true only when the value actually changed, so the message is
                // re-raised only then.
                if (Set("HasSearchResults", ref m_HasSearchResults, value))
                {
                    RaisePropertyChanged(() => DisplaySearchFailedMessage);
                }
            }
        }

        public ImageSource GoUpIcon => ImageSourceHelper.FromFile("GoUp.png");

        private bool m_SearchPanelOpen;
        public bool SearchPanelOpen
        {
            get
            {
                return m_SearchPanelOpen;
            }
            // Raises the change and sends a search PanelShowHideEvent on every assignment, even
            // when the value is the same.
            internal set
            {
                m_SearchPanelOpen = value;
                RaisePropertyChanged(() => SearchPanelOpen);
                MessengerInstance.Send(new Events.PanelShowHideEvent(Events.PanelType.Search));
            }
        }

        private void GoToTopOfTheList()
        {
        }

        /// <summary>
        /// The tapped read's meter becomes the current one and the reading screen shows it.
        /// </summary>
        public void OnRowSelected(MeterSessionInfoProxy meter)
        {
            if (meter == null)
                return;
            CurrentModelManager.CurrentMeterSessionInfo = meter;
            m_NavigationService.UpdateDetail(ViewConstants.RouteDetailView);
        }

        internal void ToggleSearchPanel()
        {
            // Every open or close goes through SearchPanelOpen, so each toggle also sends the
            // panel event.
            SearchPanelOpen = !SearchPanelOpen;
        }

        /// <summary>
        /// Runs for any property change on a route item, not just Checked.
        /// </summary>
        void RouteSelectionChange_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateSelectAllCheckboxSetting();
            RaisePropertyChanged(nameof(FilterRouteText));
        }

        /// <summary>
        /// Sets every route checkbox to param; it does not itself set SelectAllChecked or rebuild
        /// the list.
        /// </summary>
        public void PerformSelectAllSelection(bool param)
        {
            foreach (var item in ActiveRouteList)
            {
                item.Checked = param;
            }
        }

        /// <summary>
        /// All checked gives true and none checked gives false, while a mix leaves SelectAllChecked
        /// as it was; an empty route list counts as all checked.
        /// </summary>
        private void UpdateSelectAllCheckboxSetting()
        {
            if (ActiveRouteList.All(item => item.Checked))
            {
                SelectAllChecked = true;
            }
            else if (ActiveRouteList.All(item => !item.Checked))
            {
                SelectAllChecked = false;
            }
        }

        /// <summary>
        /// Ids currently in m_completedEndpoints, cleared and refilled together with it.
        /// panelLeftCount is the shown count and panelRightCount the total in the panel text.
        /// </summary>
        private readonly HashSet<string> m_addedEnpoints = new HashSet<string>();
        private int panelLeftCount;
        private int panelRightCount;

        /// <summary>
        /// All routes checked with Incoming and All gives the show-all title plus the status
        /// description. A non-default status or category alone gives the filter title plus that
        /// description. Fewer routes with default status and category gives the filter title plus
        /// Route for one checked route, or Routes otherwise. Any other mix gives the
        /// multiple-filter title. The counts follow, e.g. "(11 of 21)".
        /// </summary>
        public string PanelText
        {
            get
            {
                var textString = string.Empty;

                var filterConstant = Properties.Resources.RouteDetailViewModel_FilterPanelTitle;
                var showAllConstant = Properties.Resources.RouteDetailViewModel_ShowAllPanelTitle;
                int checkedRoutes = ActiveRouteList.Where(x => x.Checked).Count();

                if (CurrentModelManager.ActiveRoutes.Count == checkedRoutes
                    && CurrentModelManager.CurrentFilter.MeterStatus.Equals(StatusType.Incoming)
                    && CurrentModelManager.CurrentFilter.MeterCategory.Equals(MeterCategoryFilter.All))
                {
                    textString += (showAllConstant + EnumHelper.GetEnumDescription<StatusType>(CurrentModelManager.CurrentFilter.MeterStatus));
                }
                else if (CurrentModelManager.ActiveRoutes.Count == checkedRoutes
                    && !CurrentModelManager.CurrentFilter.MeterStatus.Equals(StatusType.Incoming)
                    && CurrentModelManager.CurrentFilter.MeterCategory.Equals(MeterCategoryFilter.All))
                {
                    textString += (filterConstant + EnumHelper.GetEnumDescription<StatusType>(CurrentModelManager.CurrentFilter.MeterStatus));
                }
                else if (CurrentModelManager.ActiveRoutes.Count == checkedRoutes
                    && CurrentModelManager.CurrentFilter.MeterStatus.Equals(StatusType.Incoming)
                    && !CurrentModelManager.CurrentFilter.MeterCategory.Equals(MeterCategoryFilter.All))
                {
                    textString += (filterConstant + EnumHelper.GetEnumDescription<MeterCategoryFilter>(CurrentModelManager.CurrentFilter.MeterCategory));
                }
                else if (CurrentModelManager.ActiveRoutes.Count > checkedRoutes
                    && CurrentModelManager.CurrentFilter.MeterStatus.Equals(StatusType.Incoming)
                    && CurrentModelManager.CurrentFilter.MeterCategory.Equals(MeterCategoryFilter.All))
                {
                    textString += filterConstant + (checkedRoutes == 1 ? Properties.Resources.RouteDetailViewModel_Route : Properties.Resources.RouteDetailViewModel_Routes);
                }
                else
                {
                    textString += (filterConstant + Properties.Resources.RouteDetailViewModel_MultipleFilter);
                }
                
                textString += string.Format("({0} of {1})", panelLeftCount, panelRightCount);

                return textString;
            }
        }
    }
}
