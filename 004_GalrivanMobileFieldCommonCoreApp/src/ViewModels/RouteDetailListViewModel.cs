using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Galrivan.Mobile.Common;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Field.Common.CoreApplication.PerformanceTiming;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Field.Common.CoreApplication.Auth;
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using Galrivan.Mobile.Field.Common.CoreApplication.Events;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Properties;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
    /// <summary>
    /// View Model for RouteDetailListView
    /// </summary>
    public class RouteDetailListViewModel : RouteDetailViewModelBase
    {
        /// <summary>
        /// Fixed identifier of the meter-list filter, used both at construction and when the filter
        /// is reset in OnAppearing.
        /// </summary>
        public const string METERLIST_FILTER_NAME = "D8978FF1-ECE2-44A6-A387-F3672E42E8A1";

        // Whether route messages are shown while loading the route detail
        internal bool m_ShowRouteMessages = true;

		//Constructor 
		public RouteDetailListViewModel(IMobileNavigationService navigationService, IRepository repository, ICurrentModelManager currentModelManager,
			IAppSettings appSettings, ITelemetryManager telemetryManager, IDriveByState driveByState, IServerCommunicationController serverCommunicationController, IDialogs dialogs,
			IRadioManager radioManager, IRadioHelper radioHelper, ICurrentLocationManager currentLocationManager, IViewControlFactory controlFactory, IAuthTokenHelper authTokenHelper,
            ILicenseCheck licenseCheck, IRadioRegistrar radioRegistrar)
			: base(navigationService, repository, currentModelManager, appSettings, telemetryManager,serverCommunicationController, dialogs, driveByState, radioManager, radioHelper, currentLocationManager, controlFactory, authTokenHelper, licenseCheck, radioRegistrar)
		{
			//Send command
			ApplySearchCommand = new RelayCommand(new Action(() => ApplySearchButtonPressed()));
			ClearSearchCommand = new RelayCommand(new Action(() => ClearSearch()));
			ApplyFilterCommand = new RelayCommand(async () => await ApplyFilter());
			ClearFilterCommand = new RelayCommand(async () => await ClearFilter());
			SearchExpandCommand = new RelayCommand(ToggleSearchPanel);
			RouteExpandCommand = new RelayCommand(ToggleRoutePanel);
            ShowRouteSurveyCommand = new RelayCommand(async () => await ShowRouteStartupSurveys());
            StartNewServiceSpotReadCommand = new RelayCommand(async () => await StartNewServiceSpotRead());
            GoToTopCommand = new RelayCommand(() => GoToTopOfTheList());
            GoToBottomCommand = new RelayCommand(() => GoToBottomOfTheList());

            // Set the default "Route Filter".
            SetRouteFilterList(METERLIST_FILTER_NAME);
            CurrentModelManager.SetCurrentFilter(METERLIST_FILTER_NAME, StatusType.None, MeterSessionSearchFields.None, "",
                MeterCategoryFilter.None, ReadMethodFilter.None, SortType.None).Wait();
		}

        /// <summary>
        /// This tells the view to grey out the toolbar to indicate loading
        /// </summary>
        public event LoadingCompleteEventHandler OnLoadingComplete;

		#region Search Logic

		/// <summary>
		/// Clear Search Values
		/// </summary>
		public RelayCommand ClearSearchCommand { get; set; }
		/// <summary>
		/// Apply the search parameters
		/// </summary>
		public RelayCommand ApplySearchCommand { get; set; }
        /// <summary>
        /// Expands or collapses the search panel
        /// </summary>
        public ICommand SearchExpandCommand { get; set; }
        /// <summary>
        /// Expands the route panel to show all routes
        /// </summary>
        public ICommand RouteExpandCommand { get; set; }
        /// <summary>
        /// Display the route surveys listing
        /// </summary>
        public ICommand ShowRouteSurveyCommand { get; set; }
        /// <summary>
        /// Display the new service spot read route
        /// </summary>
        public ICommand StartNewServiceSpotReadCommand { get; set; }
        /// <summary>
        /// Move the list to the top whereever it is
        /// </summary>
        public ICommand GoToTopCommand { get; set; }
        /// <summary>
        /// Move the list to the bottom wherever it is
        /// </summary>
        public ICommand GoToBottomCommand { get; set; }

        // Backing store for the SearchByField property: the header's search bar searches every
        // field until another one is chosen
        MeterSessionSearchFields m_SearchByField = MeterSessionSearchFields.All;


		/// <summary>
		/// Determines what field we will be searching by
		/// </summary>
		public MeterSessionSearchFields SearchByField
		{
			get { return m_SearchByField; }
			set { Set<MeterSessionSearchFields>(ref m_SearchByField, value); ; }
		}

		// Backing store for SearchByFieldValue property
		string m_SearchByFieldValue = string.Empty;

		/// <summary>
		/// The current search string
		/// </summary>
		public string SearchByFieldValue
		{
			get { return m_SearchByFieldValue; }
			// Raised here because the failed-search message depends on this value as well as on
			// HasSearchResults.
			set { Set(ref m_SearchByFieldValue, value); RaisePropertyChanged(nameof(DisplaySearchFailedMessage)); }
		}

		// Backing to store the filtered meter  session info list
		DisplayCollection m_MetersToDisplay = null;

		/// <summary>
		/// Gets the list of filtered meters that are to be displayed
		/// </summary>
		public DisplayCollection MetersToDisplay
		{
			get { return m_MetersToDisplay; }
			internal set { Set(ref m_MetersToDisplay, value); }
		}

		// Backing store for SearchedMeterList 
		SortedObservableCollection<MeterSessionInfoProxy> m_SearchedMeterList = null;

		/// <summary>
		/// Gets or Sets a filtered list that has been checked for multi-route and sequence number.
		/// </summary>
		public SortedObservableCollection<MeterSessionInfoProxy> SearchedMeterList
		{
			get { return m_SearchedMeterList; }
			internal set { Set(ref m_SearchedMeterList, value); }
		}

		// Backing store for the search 
		bool m_SearchPanelOpen = false;
        /// <summary>
        /// Gets or Sets the Search panel to Open or Closed
        /// </summary>
        public bool SearchPanelOpen
		{
			get { return m_SearchPanelOpen; }
			// This always raises the change and sends the panel event, even when the value did not
			// change, so other panels get the message on every set.
			internal set
			{
				m_SearchPanelOpen = value;
				RaisePropertyChanged(nameof(SearchPanelOpen));
				MessengerInstance.Send(new PanelShowHideEvent(PanelType.Search));
			}
		}

		/// <summary>
		/// Toggles search panel open or closed
		/// </summary>
		internal void ToggleSearchPanel()
		{
			SearchPanelOpen = !SearchPanelOpen;
		}

		/// <summary>
		/// Sends a notification to the radio to apply filter
		/// </summary>
		/// <returns>awaitable task</returns>
		internal async Task ApplyFilter()
		{
			// Both panels are toggled rather than closed, so they close only if they were open
			// when the filter was applied.
			ToggleRoutePanel();
			ToggleFilterPane();
			// The base filter has to finish before the search is applied again, otherwise the
			// search would run on the old filtered list.
			await base.ApplyFilter();
			ApplySearch();
		}

		/// <summary>
		/// Sends a notification to the radio to clear filter
		/// </summary>
		/// <returns></returns>
		internal async Task ClearFilter()
		{
			await base.ClearFilter();
			ApplySearch();
		}

        /// <summary>
        /// If the search is showing, collapse it
        /// </summary>
        void CollapseSearchPanel()
        {
            if (SearchPanelOpen)
            {
                ToggleSearchPanel();
            }
        }

        /// <summary>
        /// Sets every route checkbox to the same state. Each change raises PropertyChanged, which
        /// updates the select-all box through the handler attached in OnAppearing.
        /// </summary>
        public void PerformSelectAllSelection(bool param)
        {
            foreach (CheckBoxItemWrapper<string> wrapper in this.ActiveRouteList)
            {
                wrapper.Checked = param;
            }
        }

        /// <summary>
        /// Add the meters to display
        /// </summary>
        /// <param name="msProxy"></param>
        internal void AddMetersToDisplay(MeterSessionInfoProxy msProxy, int index)
		{
			if (MetersToDisplay != null)
			{
				MetersToDisplay.AddToList(msProxy, index);
			}
		}

        /// <summary>
        /// remove the meters from the list
        /// </summary>
        /// <param name="msProxy"></param>
        internal void RemoveMetersFromDisplay(MeterSessionInfoProxy msProxy)
		{
			if (MetersToDisplay != null)
			{
				MetersToDisplay.RemoveFromList(msProxy);
			}
		}

        /// <summary>
        /// move the current meter to the top of the list
        /// </summary>
        /// <param name="msProxy"></param>
        /// <param name="oldindex"></param>
        internal void MoveMetersToFront(MeterSessionInfoProxy msProxy, int oldindex)
		{
			if (MetersToDisplay != null)
			{
				MetersToDisplay.MoveToListFront(msProxy, oldindex);
			}
		}

		/// <summary>
		/// Applies the search and filter to the list shown in the view
		/// </summary>
		internal void ApplySearch()
		{
			IsSearching = true;
			// The collection is created only once and then reloaded, so the view keeps bound to
			// the same instance.
			if (MetersToDisplay == null)
			{
				MetersToDisplay = new DisplayCollection();
			}
				
			//Grab starting list
			IEnumerable<MeterSessionInfoProxy> filtered = this.CurrentModelManager.FilteredMeterSessionInfoProxyList;

			//Apply search
			if (SearchByFieldValue != null && SearchByFieldValue.Length > 0)
			{
				SearchHelper.SetSearchFilter(SearchByField, SearchByFieldValue, ref filtered);
			}

			this.MetersToDisplay.ReloadList(filtered);
			// A null or empty search value skips the search, so the result is the full filtered
			// list.
			this.HasSearchResults = this.MetersToDisplay.MainMeterList.Count > 0;

            //Ensure Current Meter is displayed
            if(this.HasSearchResults && !this.MetersToDisplay.MainMeterList.Contains(this.CurrentModelManager.CurrentMeterSessionInfo))
            {
                this.CurrentModelManager.CurrentMeterSessionInfo = this.MetersToDisplay.MainMeterList[0];
            }
            RaisePropertyChanged(nameof(FilterText));
            IsSearching = false;
        }

        /// <summary>
        /// The filter header: what the filter keeps (everything, one status, one category, some
        /// routes, or several of these), then how many meters the list shows of the active
        /// routes' meters, for example "Filter: Missed (12 of 40)".
        /// </summary>
        public string FilterText
        {
            get
            {
                Filter filter = this.CurrentModelManager.CurrentFilter;
                bool allRoutes = this.ActiveRouteList.All(item => item.Checked);
                bool allStatus = filter == null || filter.MeterStatus == StatusType.All || filter.MeterStatus == StatusType.None;
                bool allCategories = filter == null || filter.MeterCategory == MeterCategoryFilter.All || filter.MeterCategory == MeterCategoryFilter.None;
                bool allOthers = filter == null || ((filter.ReadMethod == ReadMethodFilter.AllFilters || filter.ReadMethod == ReadMethodFilter.None) && string.IsNullOrEmpty(filter.SearchText));

                string text;
                if (allRoutes && allStatus && allCategories && allOthers)
                {
                    text = Resources.RouteDetailViewModel_ShowAllPanelTitle;
                }
                else if (allRoutes && !allStatus && allCategories && allOthers)
                {
                    text = Resources.RouteDetailViewModel_FilterPanelTitle + EnumHelper.GetEnumDescription<StatusType>(filter.MeterStatus) + " ";
                }
                else if (allRoutes && allStatus && !allCategories && allOthers)
                {
                    text = Resources.RouteDetailViewModel_FilterPanelTitle + EnumHelper.GetEnumDescription<MeterCategoryFilter>(filter.MeterCategory) + " ";
                }
                else if (!allRoutes && allStatus && allCategories && allOthers)
                {
                    text = Resources.RouteDetailViewModel_FilterPanelTitle + (this.ActiveRouteList.Count(item => item.Checked) == 1 ? Resources.RouteDetailViewModel_Route : Resources.RouteDetailViewModel_Routes);
                }
                else
                {
                    text = Resources.RouteDetailViewModel_FilterPanelTitle + Resources.RouteDetailViewModel_MultipleFilter;
                }

                return text + string.Format("({0} of {1})", this.MetersToDisplay?.MainMeterList.Count ?? 0, this.CurrentModelManager.TotalMeterSessionCount);
            }
        }

		// Backing store for the routes route for search results
		bool m_HasSearchResults = false;
        /// <summary>
        /// Gets or Sets if the search returns the any meters
        /// </summary>
        public bool HasSearchResults
		{
			get { return m_HasSearchResults; }
			set
			{
				// The dependent message is raised only when the value actually changes.
				if (Set(nameof(HasSearchResults), ref m_HasSearchResults, value))
					RaisePropertyChanged(nameof(DisplaySearchFailedMessage));
			}
		}

        /// <summary>
        /// used to hold the meter prior to other actions. For example settings notes that the radio shouldn't get confused about which meter is current.
        /// </summary>
        public MeterSessionInfoProxy PreviousSelectedMeter { get; set; }

        /// <summary>
        /// Gets if the search failed message should be shown
        /// </summary>
        public bool DisplaySearchFailedMessage
		{
			get
			{
				bool returnValue = false;
				if (!string.IsNullOrEmpty(SearchByFieldValue))
				{
					// The message is shown only when there is a non-empty search value and the
					// search found nothing. An empty search never shows it.
					returnValue = !HasSearchResults && SearchByFieldValue.Length > 0;
				}

				return returnValue;
			}
		}

		/// <summary>
		/// Clears the search
		/// </summary>
		internal void ClearSearch()
		{
			SearchByField = MeterSessionSearchFields.All;
			SearchByFieldValue = string.Empty;

			ApplySearch();
		}

		/// <summary>
		/// Applys the search and collapse panel
		/// </summary>
		internal void ApplySearchButtonPressed()
		{
			ApplySearch();
			CollapseSearchPanel();
		}
        #endregion

        /// <summary>
        /// Top override for on appearing. NOTE ensure this is called!
        /// </summary>
        /// <returns></returns>
        public override async Task OnAppearing()
        {
            await base.OnAppearing();

            //Initialize values
            this.CurrentMeterSessionFilter = this.CurrentModelManager.CurrentFilter.MeterStatus;
            this.CurrentMeterCategoryFilter = this.CurrentModelManager.CurrentFilter.MeterCategory;
            this.CurrentReadMethodFilter = this.CurrentModelManager.CurrentFilter.ReadMethod;
            this.CurrentSortByType = this.CurrentModelManager.CurrentFilter.SortByType;
            this.MeterSessionSearchField = this.CurrentModelManager.CurrentFilter.SearchField;
            this.MeterSessionSearchValue = this.CurrentModelManager.CurrentFilter.SearchText;

            bool showRouteStartupSurveys = false;
            // For a single route the title is DisplayId followed by FileId with no separator. If
            // there are no active routes, both parts are null and the title becomes an empty
            // string.
            this.Title = this.CurrentModelManager.IsMultiRoute ? Resources.RouteDetailView_MultiRouteTitle : this.CurrentModelManager.ActiveRoutes.FirstOrDefault()?.DisplayId + this.CurrentModelManager.ActiveRoutes.FirstOrDefault()?.FileId;
            //Load route detail on initial navigation
            if (this.CurrentModelManager != null && !this.CurrentModelManager.RouteDetailLoaded)
            {
                PerformanceTimingManager.Default.StartTiming("LoadRouteDetailAsync");
                // The load result is stored on the model manager, so this block runs only on the
                // first appearance until that flag is cleared elsewhere.
                this.CurrentModelManager.RouteDetailLoaded = await LoadRouteDetailAsync(false, m_ShowRouteMessages);
                PerformanceTimingManager.Default.FinishTiming("LoadRouteDetailAsync");

                //Attempt to show route startup surveys
                if (CurrentModelManager.DisplayableMeterSessionInfoProxyList.Any() && CurrentModelManager.DisplayableMeterSessionInfoProxyList[0].Meter.SurveyModel.HasSurveysOfType(SurveyDisplayIndicator.RouteStartup, CurrentModelManager.ActiveRoutes))
                {
                    foreach (Route route in CurrentModelManager.ActiveRoutes)
                    {
                        // A route needs its startup survey only when neither a freeform nor a
                        // regular response is stored for its Id and it has startup surveys of its
                        // own. One such route is enough, so the loop stops at the first match.
                        if (!CurrentModelManager.DisplayableMeterSessionInfoProxyList[0].Meter.SurveyModel.RouteStartupSurveyHelper.RouteStartupSurveyFreeformResponse.ContainsKey(route.Id) && !CurrentModelManager.DisplayableMeterSessionInfoProxyList[0].Meter.SurveyModel.RouteStartupSurveyHelper.RouteStartupSurveyResponse.ContainsKey(route.Id) && dpl.HasRouteStartupSurveys(route.Id))
                        {
                            showRouteStartupSurveys = true;
                            break;
                        }
                    }

                    if (showRouteStartupSurveys)
                    {
                        m_NavigationService.NavigateTo("RouteStartUpSurveyView", true);
                    }
                }
                else if (!this.CurrentModelManager.RouteDetailLoaded) //Loaded did not succed
                {
                    this.m_NavigationService.UpdateDetail(UpdateDetailViews.Routes);
                    return;
                }
            }

            this.CurrentModelManager.CurrentRouteDetails = this;
            
            //Reset the meter list if the work flow had changed
            this.CurrentModelManager.CurrentWorkFlow = WorkFlowType.None;

            // Reset the filter
            await CurrentModelManager.SetCurrentFilter(METERLIST_FILTER_NAME, StatusType.None, MeterSessionSearchFields.None, "",
                MeterCategoryFilter.None, ReadMethodFilter.None, SortType.None);
            //Refresh filter values
            this.CurrentMeterSessionFilter = this.CurrentModelManager.CurrentFilter.MeterStatus;
            this.CurrentMeterCategoryFilter = this.CurrentModelManager.CurrentFilter.MeterCategory;
            this.CurrentReadMethodFilter = this.CurrentModelManager.CurrentFilter.ReadMethod;
            this.CurrentSortByType = this.CurrentModelManager.CurrentFilter.SortByType;
            this.MeterSessionSearchField = this.CurrentModelManager.CurrentFilter.SearchField;
            this.MeterSessionSearchValue = this.CurrentModelManager.CurrentFilter.SearchText;

            // The handler is added on every appearance and removed again in OnDisappearing, so
            // it is attached only once at a time.
            this.CurrentModelManager.FilteredMeterSessionInfoProxyList.CollectionChanged += MeterListChanged;

            FireFilterPropertyChange();
            // This must run after the filter reset and after the handler is attached, so the list
            // is rebuilt from the reset filter and later changes arrive as incremental updates.
            ApplySearch();
            this.CurrentModelManager.CurrentMeterSessionInfo?.MeterSession?.Refresh();

            // Only schedule the loading-complete signal when the startup survey page was not
            // pushed; in that case the toolbar stays greyed while that page is open.
            if (!showRouteStartupSurveys)
            {
                // The 500 ms delay runs on a background continuation, so the handler has to be
                // marshalled back to the main thread before it touches the view.
                Task.Delay(500).ContinueWith((t) =>
                {
                    ThreadHelper.RunOnMainThread(() =>
                    {
                        OnLoadingComplete?.Invoke();
                    });
                });
            }
            
            // These handlers are detached again in OnDisappearing, which keeps the attach and
            // detach calls paired across appearances.
            foreach (CheckBoxItemWrapper<string> wrapper in this.ActiveRouteList)
            {
                wrapper.PropertyChanged += RouteSelectionChange_PropertyChanged;
            }
            
            UpdateSelectAllCheckboxSetting();
        }

        /// <summary>
        /// Listens for meters to be applied or removed from the filter
        /// </summary>
        void MeterListChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Reset rebuilds the whole display list. The other actions patch it in place so the
            // current scroll position is kept.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Reset:
                    ApplySearch();
                    break;
                case NotifyCollectionChangedAction.Add:
                    // NewStartingIndex is the same for every item, so an Add event with several
                    // items inserts all of them at that one index.
                    foreach (MeterSessionInfoProxy msProxy in e.NewItems)
                    {
                        AddMetersToDisplay(msProxy, e.NewStartingIndex);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    // Remove and Move are guarded against null item lists; Add is not.
                    if (e.OldItems != null)
                    {
                        foreach (MeterSessionInfoProxy msProxy in e.OldItems)
                        {
                            RemoveMetersFromDisplay(msProxy);
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Move:
                    // Each moved item is passed the shared OldStartingIndex and is moved to the
                    // front of the list, whatever its new index.
                    if (e.NewItems != null)
                    {
                        foreach (MeterSessionInfoProxy msProxy in e.NewItems)
                        {
                            MoveMetersToFront(msProxy, e.OldStartingIndex);
                        }
                    }
                    break;
            }
            // This runs for every action, including Replace, which has no case above, so
            // filter-dependent bindings refresh even when the display list is left unchanged.
            FireFilterPropertyChange();
        }

        public override async Task OnDisappearing()
        {
            await base.OnDisappearing();

            if (this.CurrentModelManager.ActiveRoutes.Any())
            {
                foreach (Route route in this.CurrentModelManager.ActiveRoutes)
                {
                    // Detaching a handler that was never attached has no effect, so this is
                    // harmless even if it was not attached.
                    route.PropertyChanged -= rvm_PropertyChanged;
                }
            }
            
            foreach (CheckBoxItemWrapper<string> wrapper in this.ActiveRouteList)
            {
                wrapper.PropertyChanged -= RouteSelectionChange_PropertyChanged;
            }

            this.CurrentModelManager.FilteredMeterSessionInfoProxyList.CollectionChanged -= MeterListChanged;
        }

        void rvm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
           
            if (e.PropertyName == nameof(Route.PercentComplete))
            {
                FireFilterPropertyChange();
                ApplySearch();
            }
           
        }

        void RouteSelectionChange_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateSelectAllCheckboxSetting();
            RaisePropertyChanged(nameof(FilterRouteText));
        }

        /// <summary>
        /// icon image source for add new service
        /// </summary>
        public ImageSource AddNewServiceIcon
        {
            get 
            {
                return ImageSourceHelper.FromFile("NewService_24.png");
            }
        }

        /// <summary>
        /// icon image source for go to top
        /// </summary>
        public ImageSource GoUpIcon
        {
            get
            {
                return ImageSourceHelper.FromFile("GoUp.png");
            }
        }

        /// <summary>
        /// icon image source for go to bottom
        /// </summary>
        public ImageSource GoDownIcon
        {
            get
            {
                return ImageSourceHelper.FromFile("GoDown.png");
            }
        }

        /// <summary>
        /// This will attempt to show the route startup surveys
        /// </summary>
        private async Task ShowRouteStartupSurveys()
        {
            // Throws if there is no current meter. Surveys are checked against that meter's survey
            // model for all active routes.
            if (this.CurrentModelManager.CurrentMeterSessionInfo.Meter.SurveyModel.HasSurveysOfType(SurveyDisplayIndicator.RouteStartup, CurrentModelManager.ActiveRoutes))
            {
                m_NavigationService.NavigateTo("RouteStartUpSurveyView", false);
            }
            else
            {
                await Dialogs.AlertAsync("No surveys available to display for the selected routes.", "Surveys", "Ok", false, false, false);
            }
        }

        /// <summary>
        /// this starts the new service spot read route
        /// </summary>
        private async Task StartNewServiceSpotRead()
        {
            // Access is refused only when both the ad hoc and the unrouted reading permissions are
            // anything other than Allow. Either one alone is enough to continue.
            if (DataCollectorRoleManager.Default.GetCurrentUserRolePermissionByName(RoleOperationType.EnableCreateAdHoc) != RoleAuthorizationType.Enabled && DataCollectorRoleManager.Default.GetCurrentUserRolePermissionByName(RoleOperationType.EnableCreateNewService) != RoleAuthorizationType.Enabled)
            {
                await Dialogs.AlertAsync(Resources.RouteDetailListView_NewService_NoAccessMessage, Resources.RouteDetailListView_NewService_MainTitle, "Ok", false, false, false);
            }
            else
            {
                m_NavigationService.NavigateTo("NewServiceSpotReadView", false);
            }
        }

        /// <summary>
        /// The colour the list marks the current meter with; the view reads it again when the
        /// current meter moves.
        /// </summary>
        public Color BackgroundColor => CurrentModelManager.CurrentMeterSessionInfo == null ? Color.Default : Color.LightBlue;

        /// <summary>
        /// The chosen meter becomes the current one and the reading screen shows it.
        /// </summary>
        public void OnRowSelected(MeterSessionInfoProxy meter)
        {
            if (meter == null)
                return;
            this.CurrentModelManager.CurrentMeterSessionInfo = meter;
            this.RaisePropertyChanged(nameof(BackgroundColor));
            m_NavigationService.UpdateDetail(ViewConstants.RouteDetailView);
        }

        /// <summary>
        /// Scroll To top
        /// </summary>
        private void GoToTopOfTheList()
        {
            // An empty or missing list is ignored, so the index below is always in range.
            if (this.MetersToDisplay == null || this.MetersToDisplay.MainMeterList.Count == 0)
                return;
            this.CurrentModelManager.CurrentMeterSessionInfo = this.MetersToDisplay.MainMeterList[0];
            // The current meter changed, so the highlight binding is refreshed before the view
            // scrolls.
            this.RaisePropertyChanged(nameof(BackgroundColor));
            Messenger.Default.Send(new ScrollEvent(ScrollType.Top));
        }

        /// <summary>
        /// Scroll to bottom
        /// </summary>
        private void GoToBottomOfTheList()
        {
            if (this.MetersToDisplay == null || this.MetersToDisplay.MainMeterList.Count == 0)
                return;
            // The last index is Count - 1; the guard above ensures Count is at least 1.
            this.CurrentModelManager.CurrentMeterSessionInfo = this.MetersToDisplay.MainMeterList[this.MetersToDisplay.MainMeterList.Count - 1];
            this.RaisePropertyChanged(nameof(BackgroundColor));
            Messenger.Default.Send(new ScrollEvent(ScrollType.Bottom));
        }

        private void UpdateSelectAllCheckboxSetting()
        {
            // A mixed selection leaves the select-all box unchanged. It switches only when all
            // routes are checked or all are unchecked, and an empty route list counts as all
            // checked.
            if (this.ActiveRouteList.All(item => item.Checked))
            {
                this.SelectAllChecked = true;
            }
            else if (this.ActiveRouteList.All(item => !item.Checked))
            {
                this.SelectAllChecked = false;
            }
        }
    }
}
