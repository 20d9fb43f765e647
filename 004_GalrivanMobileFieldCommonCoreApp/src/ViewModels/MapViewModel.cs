/*
 * Shows the active routes' meters as map pins and keeps the map's own view settings. Each
 * appearance loads the route detail only if CurrentModelManager says no page has yet, matches the
 * select-all state to the route check list, awaits ApplyFilter and then rebuilds the pins from
 * CurrentModelManager's filtered meter list. The apply and clear filter commands keep that same
 * order. A tapped pin fills CurrentSelectedItems and opens the popup, and a meter tapped there
 * becomes CurrentModelManager's current meter before the detail switches to the route detail view.
 * The side list reads the missed alert service's collection directly.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Field.Common.CoreApplication.Auth;
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Services.DriveByMissedAlert;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
    /// <summary>
    /// The route map (MeterMapView): a pin for each meter of the active routes that has a location
    /// and passes the map's filter; a tapped pin opens the meters at its location, and a meter
    /// tapped there becomes the current one on the reading screen. The side list shows the meters
    /// the drive-by missed alert service holds.
    /// </summary>
    public class MapViewModel : RouteDetailViewModelBase
    {
        /// <summary>
        /// The name the constructor hands to SetRouteFilterList for this map's route filter list.
        /// </summary>
        public const string MAP_FILTER_NAME = "RouteMapFilter";

        private readonly ICurrentLocationManager m_CurrentLocationManager;
        private MapOrientation m_MapOrientation;
        private string m_MapOrientationLabel;
        private bool m_FollowGPS;
        private string m_FollowGPSLabel;
        private string m_FollowGPSIcon;
        private MapType m_MapMode;
        private string m_MapModeLabel;
        private bool m_IsGeoLocationEnabled;
        private bool m_IsPopupVisible;
        private string m_MeterPopupText;
        private bool m_AlertingMetersListVisible;
        private ObservableCollection<MeterSessionInfoProxy> m_CurrentSelectedItems = new ObservableCollection<MeterSessionInfoProxy>();

        public MapViewModel(IMobileNavigationService navigationService, IRepository repository, ICurrentModelManager currentModelManager,
            IAppSettings appSettings, ITelemetryManager telemetryManager, IDriveByState driveByState, IServerCommunicationController serverCommunicationController, IDialogs dialogs,
            IRadioManager radioManager, IRadioHelper radioHelper, ICurrentLocationManager currentLocationManager, IViewControlFactory controlFactory, IAuthTokenHelper authTokenHelper,
            ILicenseCheck licenseCheck, IRadioRegistrar radioRegistrar, IMissedAlertService missedAlertService)
            : base(navigationService, repository, currentModelManager, appSettings, telemetryManager, serverCommunicationController, dialogs, driveByState, radioManager, radioHelper, currentLocationManager, controlFactory, authTokenHelper, licenseCheck, radioRegistrar)
        {
            m_CurrentLocationManager = currentLocationManager;
            MissedAlertService = missedAlertService;
            Title = "Route Map";
            Meters = new ObservableCollection<MeterPinModel>();
            ChildMeterSession = new RouteSelection();
            // Written to the field, not the property, so building the view model does not write
            // the orientation back to the app settings or raise a change.
            m_MapOrientation = appSettings.MapOrientation;

            // All three filters start at their widest value.
            CurrentMeterSessionFilter = StatusType.All;
            CurrentMeterCategoryFilter = MeterCategoryFilter.All;
            CurrentReadMethodFilter = ReadMethodFilter.AllFilters;

            // ApplyFilter and ClearFilter are awaited before LoadMeters, so the pins are rebuilt
            // only after the filter step has finished.
            ApplyFilterCommand = new RelayCommand(async () => { await ApplyFilter(); LoadMeters(); });
            ClearFilterCommand = new RelayCommand(async () => { await ClearFilter(); LoadMeters(); });
            RouteExpandCommand = new RelayCommand(ToggleRoutePanel);
            SelectAllRouteCommand = new RelayCommand<bool>(SelectAllRoutes);
            ShowDetailCommand = new RelayCommand<IMeterPinModel>(ShowDetail);
            ClosePopupCommand = new RelayCommand(() => IsPopupVisible = false);
            ItemClickedCommand = new RelayCommand<MeterSessionInfoProxy>(MakeCurrentMeter);
            // Any orientation other than NorthUp toggles to NorthUp. The change goes through the
            // property setter, so it is also saved to the app settings.
            MapOrientationCommand = new RelayCommand(() => MapOrientation = MapOrientation == MapOrientation.NorthUp ? MapOrientation.HeadingUp : MapOrientation.NorthUp);
            FollowGPSCommand = new RelayCommand(() => FollowGPS = !FollowGPS);
            // Only Street goes to Satellite. Any other map type goes back to Street.
            MapModeCommand = new RelayCommand(() => MapMode = MapMode == MapType.Street ? MapType.Satellite : MapType.Street);
            ToggleAlertingMetersListCommand = new RelayCommand(() => AlertingMetersListVisible = !AlertingMetersListVisible);
            CloseMeterListCommand = new RelayCommand(() => AlertingMetersListVisible = false);

            SetRouteFilterList(MAP_FILTER_NAME);
        }

        public IMissedAlertService MissedAlertService { get; }

        /// <summary>
        /// The map control of the page.
        /// </summary>
        public MeterMap Map { get; set; }

        /// <summary>
        /// The pins of the filtered meters that have a location.
        /// </summary>
        public ObservableCollection<MeterPinModel> Meters { get; }

        /// <summary>
        /// Whether every route of the check list is selected.
        /// </summary>
        public RouteSelection ChildMeterSession { get; }

        public ICommand RouteExpandCommand { get; }
        public ICommand SelectAllRouteCommand { get; }
        public ICommand ShowDetailCommand { get; }
        public ICommand ClosePopupCommand { get; }
        public ICommand ItemClickedCommand { get; }
        public ICommand MapOrientationCommand { get; }
        public ICommand FollowGPSCommand { get; }
        public ICommand MapModeCommand { get; }
        public ICommand ToggleAlertingMetersListCommand { get; }
        public ICommand CloseMeterListCommand { get; }

        public string FilterText => "Filter";

        public string NoFilterResultsText => "No meters match the filter";

        public string MeterListButtonLabel => "Meters in Alert State";

        public ImageSource ToggleArrow => ImageSourceHelper.FromFile("upArrowBig.png");

        public ImageSource CloseIcon => ImageSourceHelper.FromFile("Cancel.png");

        public ImageSource MissedAlertListIcon => ImageSourceHelper.FromFile("Alarms.png");

        public MapOrientation MapOrientation
        {
            get => m_MapOrientation;
            set
            {
                // The app setting is written on every set, even when Set finds the value
                // unchanged, so the saved orientation always follows the last one assigned.
                Set(ref m_MapOrientation, value);
                AppSettings.MapOrientation = value;
            }
        }

        public string MapOrientationLabel { get => m_MapOrientationLabel; set => Set(ref m_MapOrientationLabel, value); }

        public bool FollowGPS { get => m_FollowGPS; set => Set(ref m_FollowGPS, value); }

        public string FollowGPSLabel { get => m_FollowGPSLabel; set => Set(ref m_FollowGPSLabel, value); }

        public string FollowGPSIcon { get => m_FollowGPSIcon; set => Set(ref m_FollowGPSIcon, value); }

        public MapType MapMode { get => m_MapMode; set => Set(ref m_MapMode, value); }

        public string MapModeLabel { get => m_MapModeLabel; set => Set(ref m_MapModeLabel, value); }

        public bool IsGeoLocationEnabled { get => m_IsGeoLocationEnabled; private set => Set(ref m_IsGeoLocationEnabled, value); }

        public bool IsPopupVisible { get => m_IsPopupVisible; set => Set(ref m_IsPopupVisible, value); }

        public string MeterPopupText { get => m_MeterPopupText; private set => Set(ref m_MeterPopupText, value); }

        /// <summary>
        /// The meters at the location of the tapped pin.
        /// </summary>
        public ObservableCollection<MeterSessionInfoProxy> CurrentSelectedItems { get => m_CurrentSelectedItems; private set => Set(ref m_CurrentSelectedItems, value); }

        /// <summary>
        /// The service's own collection is passed through, so additions and removals there reach
        /// the list without this view model raising anything.
        /// </summary>
        public ObservableCollection<MeterSessionInfoProxy> AlertingMetersList => MissedAlertService.AlertingMeters;

        /// <summary>
        /// This is raised only from AlertingMetersListVisible's setter, so the page re-reads it
        /// only when the list is shown or hidden.
        /// </summary>
        public bool AlertingMeterListEmpty => AlertingMetersList.Count == 0;

        public bool AlertingMetersListVisible
        {
            get => m_AlertingMetersListVisible;
            set
            {
                // Both dependent properties are raised on every set, whether or not the value
                // changed, so the map's column span and the empty message follow the list's
                // visibility.
                Set(ref m_AlertingMetersListVisible, value);
                RaisePropertyChanged(nameof(MapSectionColumnSpan));
                RaisePropertyChanged(nameof(AlertingMeterListEmpty));
            }
        }

        /// <summary>
        /// The map takes the side list's column while the list is hidden.
        /// </summary>
        public int MapSectionColumnSpan => AlertingMetersListVisible ? 1 : 2;

        /// <summary>
        /// Loads the active routes' meters when no page has yet, applies the map's filter and
        /// shows its meters; the page's labels follow the raised properties.
        /// </summary>
        public override async Task OnAppearing()
        {
            await base.OnAppearing();
            // The flag is shared through CurrentModelManager. It takes the load's result, so a
            // failed load (false) is tried again on the next appearance.
            if (!CurrentModelManager.RouteDetailLoaded)
            {
                CurrentModelManager.RouteDetailLoaded = await LoadRouteDetailAsync(false, false);
            }
            // All is true on an empty list, so with no active routes the select-all box shows as
            // checked.
            ChildMeterSession.Selected = ActiveRouteList.All(item => item.Checked);
            SelectAllChecked = ChildMeterSession.Selected;
            // The filter must finish before LoadMeters reads the filtered list.
            await ApplyFilter();
            LoadMeters();

            // The setter raises only on a change. The explicit raise, together with the three
            // below, makes the page re-read these values on each appearance even when nothing
            // changed.
            IsGeoLocationEnabled = m_CurrentLocationManager.IsGeolocationEnabled;
            RaisePropertyChanged(nameof(IsGeoLocationEnabled));
            RaisePropertyChanged(nameof(MapOrientation));
            RaisePropertyChanged(nameof(FollowGPS));
            RaisePropertyChanged(nameof(MapMode));
        }

        /// <summary>
        /// Makes a pin for each filtered meter that has a location.
        /// </summary>
        internal void LoadMeters()
        {
            Meters.Clear();
            // Meters without a location get no pin. The list is copied with ToList before any pin
            // is added.
            foreach (var info in CurrentModelManager.FilteredMeterSessionInfoProxyList.Where(info => info.Meter.HasGPS()).ToList())
            {
                Meters.Add(MeterMapViewModel.NewPin(info, CurrentModelManager, m_NavigationService));
            }
            // The popup is closed because the meters it showed may no longer have pins after the
            // rebuild.
            IsPopupVisible = false;
            // The route filter text is re-read once the pins match the current filter.
            RaisePropertyChanged(nameof(FilterRouteText));
        }

        /// <summary>
        /// The parameter is the current state: false checks every route, true unchecks them.
        /// </summary>
        private void SelectAllRoutes(bool selected)
        {
            // For example, a parameter of true (every route shown as selected) unchecks each route
            // and sets both select-all flags to false. The meters are not reloaded here; that
            // happens on the next filter apply.
            foreach (var route in ActiveRouteList)
            {
                route.Checked = !selected;
            }
            ChildMeterSession.Selected = !selected;
            SelectAllChecked = !selected;
        }

        /// <summary>
        /// Opens the popup with the filtered meters at the pin's location.
        /// </summary>
        private void ShowDetail(IMeterPinModel pin)
        {
            if (pin == null)
            {
                return;
            }
            // Meters share a pin's popup only when their latitude and longitude exactly equal the
            // pin's. Meters without a location are excluded first.
            CurrentSelectedItems = new ObservableCollection<MeterSessionInfoProxy>(CurrentModelManager.FilteredMeterSessionInfoProxyList
                .Where(info => info.Meter.HasGPS() && info.Meter.Latitude == pin.Latitude && info.Meter.Longitude == pin.Longitude));
            // With one match the text is just the address. With three matches it reads "3 meters
            // at" followed by the address. With no match the text is still set, but the popup
            // stays hidden.
            MeterPopupText = CurrentSelectedItems.Count == 1 ? pin.Address : string.Format("{0} meters at {1}", CurrentSelectedItems.Count, pin.Address);
            IsPopupVisible = CurrentSelectedItems.Count > 0;
        }

        /// <summary>
        /// The tapped meter becomes the current one and the reading screen shows it.
        /// </summary>
        private void MakeCurrentMeter(MeterSessionInfoProxy meter)
        {
            if (meter == null)
            {
                return;
            }
            // The popup is closed before the meter is made current and the detail page is replaced
            // by the route detail view.
            IsPopupVisible = false;
            CurrentModelManager.CurrentMeterSessionInfo = meter;
            m_NavigationService.UpdateDetail(ViewConstants.RouteDetailView);
        }

        /// <summary>
        /// Whether every route of the map's check list is selected.
        /// </summary>
        public class RouteSelection
        {
            public bool Selected { get; set; }
        }
    }
}
