using GalaSoft.MvvmLight.Command;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Field.Common.CoreApplication.Auth;
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
    /// <summary>
    /// Base of the view models that show the meter sessions of the active routes (meter list,
    /// incoming reads): the route check list and filter of its named filter, the route panel and
    /// filter pane, loading the route detail, and moving between meter sessions.
    /// </summary>
    public abstract class RouteDetailViewModelBase : ViewModelBase
    {
        // The location, control, token and licence services are the subclasses' own; the base uses
        // the repository, model manager, settings, drive-by state and the radio helper (drive-by).
        protected readonly IRepository dpl;

        // Name of the filter (in CurrentModelManager.Filters) whose routes the check list shows
        string m_FilterName;

        public RouteDetailViewModelBase(IMobileNavigationService navigationService, IRepository repository, ICurrentModelManager currentModelManager,
            IAppSettings appSettings, ITelemetryManager telemetryManager, IServerCommunicationController serverCommunicationController, IDialogs dialogs,
            IDriveByState driveByState, IRadioManager radioManager, IRadioHelper radioHelper, ICurrentLocationManager currentLocationManager,
            IViewControlFactory controlFactory, IAuthTokenHelper authTokenHelper, ILicenseCheck licenseCheck, IRadioRegistrar radioRegistrar)
            : base(navigationService, telemetryManager, dialogs)
        {
            dpl = repository;
            CurrentModelManager = currentModelManager;
            AppSettings = appSettings;
            DrivebyState = driveByState;

            ApplyFilterCommand = new RelayCommand(async () => await ApplyFilter());
            ClearFilterCommand = new RelayCommand(async () => await ClearFilter());
            FilterExpandCommand = new RelayCommand(ToggleFilterPane);
            ReadContinuousCommand = RadioHelper.DriveByCommand(radioHelper);
        }

        public ICurrentModelManager CurrentModelManager { get; }

        public IAppSettings AppSettings { get; set; }

        public IDriveByState DrivebyState { get; }

        public ICommand ApplyFilterCommand { get; set; }

        public ICommand ClearFilterCommand { get; set; }

        public ICommand FilterExpandCommand { get; set; }

        /// <summary>
        /// The drive-by toolbar item: starts or stops continuous reading.
        /// </summary>
        public ICommand ReadContinuousCommand { get; }

        string m_Title;
        public string Title
        {
            get => m_Title;
            set => Set(ref m_Title, value);
        }

        ObservableCollection<CheckBoxItemWrapper<string>> m_ActiveRouteList = new ObservableCollection<CheckBoxItemWrapper<string>>();
        /// <summary>
        /// The active routes as a check list; each item is a route id, checked when the filter
        /// selects that route.
        /// </summary>
        public ObservableCollection<CheckBoxItemWrapper<string>> ActiveRouteList
        {
            get => m_ActiveRouteList;
            set => Set(ref m_ActiveRouteList, value);
        }

        bool m_SelectAllChecked;
        public bool SelectAllChecked
        {
            get => m_SelectAllChecked;
            set => Set(ref m_SelectAllChecked, value);
        }

        bool m_RoutePanelOpen;
        public bool RoutePanelOpen
        {
            get => m_RoutePanelOpen;
            set => Set(ref m_RoutePanelOpen, value);
        }

        StatusType m_CurrentMeterSessionFilter;
        public StatusType CurrentMeterSessionFilter
        {
            get => m_CurrentMeterSessionFilter;
            set => Set(ref m_CurrentMeterSessionFilter, value);
        }

        MeterCategoryFilter m_CurrentMeterCategoryFilter;
        public MeterCategoryFilter CurrentMeterCategoryFilter
        {
            get => m_CurrentMeterCategoryFilter;
            set => Set(ref m_CurrentMeterCategoryFilter, value);
        }

        ReadMethodFilter m_CurrentReadMethodFilter;
        public ReadMethodFilter CurrentReadMethodFilter
        {
            get => m_CurrentReadMethodFilter;
            set => Set(ref m_CurrentReadMethodFilter, value);
        }

        SortType m_CurrentSortByType;
        public SortType CurrentSortByType
        {
            get => m_CurrentSortByType;
            set => Set(ref m_CurrentSortByType, value);
        }

        MeterSessionSearchFields m_MeterSessionSearchField;
        public MeterSessionSearchFields MeterSessionSearchField
        {
            get => m_MeterSessionSearchField;
            set => Set(ref m_MeterSessionSearchField, value);
        }

        string m_MeterSessionSearchValue = string.Empty;
        public string MeterSessionSearchValue
        {
            get => m_MeterSessionSearchValue;
            set => Set(ref m_MeterSessionSearchValue, value);
        }

        /// <summary>
        /// Whether the current filter leaves any meter session to show.
        /// </summary>
        public bool HasItems => CurrentModelManager.FilteredMeterSessionInfoProxyList.Count > 0;

        bool m_IsSearching;
        /// <summary>
        /// Whether the list is being searched (its search and filter applied); the page shows
        /// "Searching..." meanwhile.
        /// </summary>
        public bool IsSearching
        {
            get => m_IsSearching;
            protected set => Set(ref m_IsSearching, value);
        }

        public string NoFilterResultsText => "No meters match the filter";

        public string NoSearchResultsText => "No meters match the search.";

        /// <summary>
        /// The arrow of the filter, route and search headers; the page turns it as its panel opens.
        /// </summary>
        public ImageSource ToggleArrow => ImageSourceHelper.FromFile("upArrowBig.png");

        /// <summary>
        /// The routes ticked in the filter's route check list.
        /// </summary>
        public string FilterRouteText => RouteNames(ActiveRouteList.Where(item => item.Checked).Select(item => item.Item));

        /// <summary>
        /// The routes the search looks through: those the applied filter selects.
        /// </summary>
        public string SearchRouteText => RouteNames(CurrentModelManager.DeserializedListOfRoutes ?? CurrentModelManager.ActiveRouteIds.ToList());

        /// <summary>
        /// The active routes among the given route ids, by display id and file id.
        /// </summary>
        string RouteNames(System.Collections.Generic.IEnumerable<string> routeIds)
        {
            return string.Join(", ", CurrentModelManager.ActiveRoutes.Where(route => routeIds.Contains(route.Id)).Select(route => route.DisplayId + route.FileId));
        }

        /// <summary>
        /// Fills the route check list from the active routes, checked as the named filter selects
        /// them, and makes that filter the one the list's filter applies to.
        /// </summary>
        protected void SetRouteFilterList(string filterName)
        {
            m_FilterName = filterName;
            var filter = CurrentModelManager.Filters.FirstOrDefault(item => item.Name == filterName);
            ActiveRouteList = new ObservableCollection<CheckBoxItemWrapper<string>>(CurrentModelManager.ActiveRoutes.Select(route =>
                new CheckBoxItemWrapper<string>(route.Id, filter == null || filter.SelectedAll || filter.SelectedRoutesList == null || filter.SelectedRoutesList.Contains(route.Id))));
        }

        /// <summary>
        /// The active routes may have changed since the last appearance, so the check list is made
        /// again before the subclasses attach to it.
        /// </summary>
        public override async Task OnAppearing()
        {
            await base.OnAppearing();
            SetRouteFilterList(m_FilterName);
        }

        /// <summary>
        /// Loads the meter sessions of the active routes; shows the route messages not shown yet
        /// when asked. True when the routes hold meter sessions.
        /// </summary>
        protected async Task<bool> LoadRouteDetailAsync(bool loadMeterSession, bool showRouteMessages)
        {
            IsLoading = true;
            try
            {
                await CurrentModelManager.LoadAllItems(loadMeterSession);
                if (showRouteMessages)
                {
                    foreach (Route route in CurrentModelManager.ActiveRoutes.Where(item => item.RouteMessageShownTimestamp == null && !string.IsNullOrWhiteSpace(item.RouteMessage)))
                    {
                        await Dialogs.AlertAsync(route.RouteMessage, route.DisplayId, "Ok", false, false, false);
                        route.RouteMessageShownTimestamp = System.DateTime.Now;
                        dpl.UpdateRoute(route);
                    }
                }
                return CurrentModelManager.AllMeterSessionInfoProxyList.Count > 0;
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// Writes the checked routes and the filter choices into the named filter and applies it.
        /// </summary>
        protected internal async Task ApplyFilter()
        {
            var filter = CurrentModelManager.Filters.FirstOrDefault(item => item.Name == m_FilterName);
            if (filter == null)
            {
                // The manager makes the named filter on its first use.
                await CurrentModelManager.SetCurrentFilter(m_FilterName, CurrentMeterSessionFilter, MeterSessionSearchField, MeterSessionSearchValue,
                    CurrentMeterCategoryFilter, CurrentReadMethodFilter, CurrentSortByType);
                filter = CurrentModelManager.CurrentFilter;
            }
            filter.SelectedAll = ActiveRouteList.All(item => item.Checked);
            filter.SelectedRoutes = JsonConvert.SerializeObject(ActiveRouteList.Where(item => item.Checked).Select(item => item.Description).ToList());

            await CurrentModelManager.SetCurrentFilter(m_FilterName, CurrentMeterSessionFilter, MeterSessionSearchField, MeterSessionSearchValue,
                CurrentMeterCategoryFilter, CurrentReadMethodFilter, CurrentSortByType);
            FireFilterPropertyChange();
        }

        /// <summary>
        /// Selects every route and resets the filter to show every meter session, then applies it.
        /// </summary>
        protected internal async Task ClearFilter()
        {
            foreach (CheckBoxItemWrapper<string> item in ActiveRouteList)
            {
                item.Checked = true;
            }

            CurrentMeterSessionFilter = StatusType.All;
            CurrentMeterCategoryFilter = MeterCategoryFilter.All;
            CurrentReadMethodFilter = ReadMethodFilter.AllFilters;
            CurrentSortByType = SortType.None;
            MeterSessionSearchField = MeterSessionSearchFields.None;
            MeterSessionSearchValue = string.Empty;

            await ApplyFilter();
        }

        /// <summary>
        /// Tells the bindings that depend on the filter to read it again.
        /// </summary>
        protected void FireFilterPropertyChange()
        {
            RaisePropertyChanged(nameof(CurrentMeterSessionFilter));
            RaisePropertyChanged(nameof(CurrentMeterCategoryFilter));
            RaisePropertyChanged(nameof(CurrentReadMethodFilter));
            RaisePropertyChanged(nameof(CurrentSortByType));
            RaisePropertyChanged(nameof(MeterSessionSearchField));
            RaisePropertyChanged(nameof(MeterSessionSearchValue));
            RaisePropertyChanged(nameof(HasItems));
            RaisePropertyChanged(nameof(FilterRouteText));
            RaisePropertyChanged(nameof(SearchRouteText));
        }

        protected void ToggleRoutePanel()
        {
            RoutePanelOpen = !RoutePanelOpen;
        }

        protected void ToggleFilterPane()
        {
            AppSettings.FilterPanelOpen = !AppSettings.FilterPanelOpen;
            RaisePropertyChanged(nameof(AppSettings));
        }

        /// <summary>
        /// Clears the reading of the current meter session not saved yet (a keyed read waiting for
        /// its validation) and what its validation set. True once it is cleared.
        /// </summary>
        public Task<bool> ClearCurrentReading()
        {
            MeterSession meterSession = CurrentModelManager.CurrentMeterSessionInfo.MeterSession;
            meterSession.MeterValue = string.Empty;
            meterSession.ReadCondition = ReadConditionType.None;
            meterSession.CurrentValidationFailureCount = 0;
            meterSession.IsReEntry = false;
            meterSession.UsedSpecCharOnMtrNumVerify = false;
            return Task.FromResult(true);
        }

        /// <summary>
        /// Moves to the next meter session of the filtered list (by session, meter, customer or
        /// missed read) in the system's processing direction.
        /// </summary>
        public virtual Task<PageChangeResult> GoToNextPage(NextBy by)
        {
            return CurrentModelManager.GetNext(by);
        }
    }
}
