/*
 * Loads the lost meters and their stored reads from the repository, filters them by state,
 * category and endpoint id text into the list, and builds a map pin for each shown meter that has
 * a position, with one child pin per read. While the page shows, one-way radio reads are matched
 * by endpoint id against the loaded meters. Each match is stored as a new read at the phone's last
 * known position and marks the meter as heard now. The filter then reruns, so the list and the
 * pins refresh. Map orientation, GPS following, map type and the filter panel's state live in the
 * app settings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Mapping;
using Galrivan.Mobile.Field.Common.CoreApplication.Services.EndpointTracking;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using MapOrientation = Galrivan.Mobile.Field.Common.CoreApplication.Data.MapOrientation;
using Location = Galrivan.Mobile.Field.Common.CoreApplication.Mapping.Location;

namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
    /// <summary>
    /// Endpoint tracking: the lost meters the head-end sent, filtered by state, category and
    /// endpoint id, with a map pin for each one that has a position. While the page shows, an
    /// endpoint the radio hears that is a lost meter's is stored as a read of that meter, and a
    /// meter not heard before becomes Heard.
    /// </summary>
    public class EndpointTrackingViewModel : ViewModelBase
    {
        readonly IRepository m_Repository;
        readonly IRadioManager m_RadioManager;
        readonly IRadioHelper m_RadioHelper;
        readonly ICurrentLocationManager m_CurrentLocationManager;
        readonly INotificationAudio m_NotificationAudio;
        /// <summary>
        /// Every loaded lost meter, unfiltered; ApplyFilter reads from this list and
        /// RadioReadReceived matches endpoints against it.
        /// </summary>
        readonly List<LostMeter> m_LostMeters = new List<LostMeter>();
        /// <summary>
        /// Ids of meters heard since this view model was created; RefreshAsync does not clear it,
        /// so a meter keeps its reading-received icon across refreshes.
        /// </summary>
        readonly HashSet<string> m_HeardNow = new HashSet<string>();
        LostMeterStateFilter m_CurrentLostMeterStatusFilter = LostMeterStateFilter.All;
        MeterCategoryFilter m_CurrentMeterCategoryFilter = MeterCategoryFilter.All;
        string m_EndpointIdSearchValue = string.Empty;
        LostMeter m_SelectedLostMeter;
        bool m_IsPopupVisible, m_PlayAlerts;
        ObservableCollection<EndpointTrackingPin> m_CurrentGroupItems = new ObservableCollection<EndpointTrackingPin>();

        public EndpointTrackingViewModel(IMobileNavigationService navigationService, ITelemetryManager telemetryManager, IDialogs dialogs,
            IRepository repository, IAppSettings appSettings, IDriveByState driveByState, IRadioManager radioManager, IRadioHelper radioHelper,
            ICurrentLocationManager currentLocationManager, INotificationAudio notificationAudio)
            : base(navigationService, telemetryManager, dialogs)
        {
            m_Repository = repository;
            AppSettings = appSettings;
            DrivebyState = driveByState;
            m_RadioManager = radioManager;
            m_RadioHelper = radioHelper;
            m_CurrentLocationManager = currentLocationManager;
            m_NotificationAudio = notificationAudio;
            RefreshFilteredLostMeterListCommand = new AsyncCommand(RefreshAsync);
            ApplyFilterCommand = new RelayCommand(ApplyFilter);
            // Resets all three filters and then refilters, since setting the filter properties
            // alone does not rerun the filter.
            ClearFilterCommand = new RelayCommand(() =>
            {
                CurrentLostMeterStatusFilter = LostMeterStateFilter.All;
                CurrentMeterCategoryFilter = MeterCategoryFilter.All;
                EndpointIdSearchValue = string.Empty;
                ApplyFilter();
            });
            FilterExpandCommand = new RelayCommand(() => FilterPanelOpen = !FilterPanelOpen);
            LostMeterTappedCommand = new RelayCommand<LostMeter>(async meter => await ShowLostMeterAsync(meter));
            ShowDetailCommand = new RelayCommand<EndpointTrackingPin>(ShowGroup);
            ClosePopupCommand = new RelayCommand(() => IsPopupVisible = false);
            MapOrientationCommand = new RelayCommand(() =>
            {
                // Flips between the two orientations; the value lives in the settings, so the
                // change is raised by hand for both derived properties.
                AppSettings.MapOrientation = MapOrientation == MapOrientation.NorthUp ? MapOrientation.HeadingUp : MapOrientation.NorthUp;
                RaisePropertyChanged(nameof(MapOrientation));
                RaisePropertyChanged(nameof(MapOrientationLabel));
            });
            FollowGPSCommand = new RelayCommand(() =>
            {
                AppSettings.FollowGps = !AppSettings.FollowGps;
                RaisePropertyChanged(nameof(FollowGPS));
                RaisePropertyChanged(nameof(FollowGPSLabel));
            });
            // Cycles Street, Satellite, Hybrid, then back to Street; any other stored map type
            // also goes to Street.
            MapModeCommand = new RelayCommand(() => MapMode = MapMode == MapType.Street ? MapType.Satellite : MapMode == MapType.Satellite ? MapType.Hybrid : MapType.Street);
            ReadContinuousCommand = RadioHelper.DriveByCommand(m_RadioHelper);
        }

        public IAppSettings AppSettings { get; }
        public IDriveByState DrivebyState { get; }

        public AsyncCommand RefreshFilteredLostMeterListCommand { get; }
        public ICommand ApplyFilterCommand { get; }
        public ICommand ClearFilterCommand { get; }
        public ICommand FilterExpandCommand { get; }
        public ICommand LostMeterTappedCommand { get; }

        /// <summary>The endpoint id of a lost-meter row opens the meter too.</summary>
        public ICommand LostMeterDetailsCommand => LostMeterTappedCommand;
        public ICommand ShowDetailCommand { get; }
        public ICommand ClosePopupCommand { get; }
        public ICommand MapOrientationCommand { get; }
        public ICommand FollowGPSCommand { get; }
        public ICommand MapModeCommand { get; }
        public ICommand ReadContinuousCommand { get; }

        public ObservableCollection<LostMeter> FilteredLostMeters { get; } = new ObservableCollection<LostMeter>();

        public ObservableCollection<EndpointTrackingPin> TrackingPins { get; } = new ObservableCollection<EndpointTrackingPin>();

        /// <summary>The reads of the pin last tapped, strongest first (the signal strength list).</summary>
        public ObservableCollection<EndpointTrackingPin> CurrentGroupItems
        {
            get => m_CurrentGroupItems;
            private set => Set(ref m_CurrentGroupItems, value);
        }

        public LostMeter SelectedLostMeter
        {
            get => m_SelectedLostMeter;
            set => Set(ref m_SelectedLostMeter, value);
        }

        public LostMeterStateFilter CurrentLostMeterStatusFilter
        {
            get => m_CurrentLostMeterStatusFilter;
            set => Set(ref m_CurrentLostMeterStatusFilter, value);
        }

        public MeterCategoryFilter CurrentMeterCategoryFilter
        {
            get => m_CurrentMeterCategoryFilter;
            set => Set(ref m_CurrentMeterCategoryFilter, value);
        }

        public string EndpointIdSearchValue
        {
            get => m_EndpointIdSearchValue;
            // Null is stored as empty, so the search text is never null when the filter reads it.
            set => Set(ref m_EndpointIdSearchValue, value ?? string.Empty);
        }

        public bool FilterPanelOpen
        {
            get => AppSettings.FilterPanelOpen;
            set
            {
                AppSettings.FilterPanelOpen = value;
                RaisePropertyChanged(nameof(FilterPanelOpen));
            }
        }

        public bool IsPopupVisible
        {
            get => m_IsPopupVisible;
            set => Set(ref m_IsPopupVisible, value);
        }

        /// <summary>When checked, a notification sounds each time a lost meter is heard.</summary>
        public bool PlayAlerts
        {
            get => m_PlayAlerts;
            set => Set(ref m_PlayAlerts, value);
        }

        public ImageSource ToggleArrow => ImageSourceHelper.FromFile("upArrowBig.png");

        public ImageSource CloseIcon => ImageSourceHelper.FromFile("Cancel.png");

        /// <summary>The map shows where the phone has a location service.</summary>
        public bool IsMapEnabled => m_CurrentLocationManager.IsGeolocationAvailable;

        public MapOrientation MapOrientation => AppSettings.MapOrientation;
        public string MapOrientationLabel => MapOrientation == MapOrientation.NorthUp ? "North Up" : "Heading Up";

        public bool FollowGPS => AppSettings.FollowGps;
        public string FollowGPSLabel => FollowGPS ? "Stop Following" : "Follow GPS";

        public MapType MapMode
        {
            get => AppSettings.LastMapMode;
            set
            {
                AppSettings.LastMapMode = value;
                RaisePropertyChanged(nameof(MapMode));
                RaisePropertyChanged(nameof(MapModeLabel));
            }
        }
        public string MapModeLabel => MapMode.ToString();

        public override async Task OnAppearing()
        {
            await base.OnAppearing();
            // Subscribes on appearing and unsubscribes on disappearing, so radio reads are handled
            // only while the page shows.
            m_RadioManager.RadioReadReceived += RadioReadReceived;
        }

        public override async Task OnDisappearing()
        {
            m_RadioManager.RadioReadReceived -= RadioReadReceived;
            await base.OnDisappearing();
        }

        /// <summary>
        /// Loads the lost meters and their reads from the database, then filters them and builds
        /// the pins.
        /// </summary>
        public Task RefreshAsync()
        {
            // Meters are loaded in endpoint id order, and each one gets its stored reads before it
            // joins the list; the work is synchronous, and the completed task lets it back an
            // AsyncCommand.
            m_LostMeters.Clear();
            foreach (var meter in m_Repository.GetLostMeters().OrderBy(m => m.EndpointId))
            {
                foreach (var read in m_Repository.GetLostMeterReads(meter.Id))
                {
                    meter.LostMeterReads.Add(read);
                }
                m_LostMeters.Add(meter);
            }
            ApplyFilter();
            return Task.CompletedTask;
        }

        internal void ApplyFilter()
        {
            IEnumerable<LostMeter> query = m_LostMeters;
            // The state helper narrows the query in place through the ref parameter.
            LostMeterStateHelper.StateSearchFilter(CurrentLostMeterStatusFilter, ref query);
            // The category helper's "no filter" is None; the picker's All means the same.
            if (CurrentMeterCategoryFilter != MeterCategoryFilter.All)
            {
                MeterCategoryHelper.MeterCategorySearchFilter(CurrentMeterCategoryFilter, ref query);
            }
            if (!string.IsNullOrEmpty(EndpointIdSearchValue))
            {
                // Matches any endpoint id whose text contains the search value, by ordinal
                // comparison: "45" matches both 12345 and 45012.
                query = query.Where(meter => meter.EndpointId.ToString().Contains(EndpointIdSearchValue));
            }
            // The list and the map pins are cleared and rebuilt from the same query; a meter with
            // no position appears in the list but gets no pin.
            FilteredLostMeters.Clear();
            TrackingPins.Clear();
            foreach (var meter in query.ToList())
            {
                // Copies the heard-now flag onto each shown meter, so its row reflects reads that
                // arrived while the page was open.
                meter.IsHeardNow = m_HeardNow.Contains(meter.Id);
                FilteredLostMeters.Add(meter);
                var pin = GetPin(meter);
                if (pin != null)
                {
                    TrackingPins.Add(pin);
                }
            }
        }

        /// <summary>
        /// The meter's pin at its assigned position when located, else at its estimated one, else
        /// where it was last heard; null when it has none. Its children are the meter's reads.
        /// </summary>
        EndpointTrackingPin GetPin(LostMeter meter)
        {
            Location location = null;
            // Assigned coordinates count only for a Located meter; otherwise, or when they don't
            // parse, the estimated coordinates are tried.
            if (meter.State == LostMeterState.Located && TryGetLocation(meter.AssignedLatitude, meter.AssignedLongitude, out var assigned))
            {
                location = assigned;
            }
            else if (TryGetLocation(meter.EstimatedLatitude, meter.EstimatedLongitude, out var estimated))
            {
                location = estimated;
            }
            // Reads in the comparer's order; the first one's RSSI becomes the parent pin's RSSI.
            var reads = meter.LostMeterReads.OrderBy(read => read, new LostMeterReadComparer()).ToList();
            // The latest read with a nonzero position; reads stored at 0,0 because no position was
            // known when the meter was heard are skipped.
            var lastHeard = meter.LostMeterReads.Where(read => read.Latitude != 0 || read.Longitude != 0).OrderByDescending(read => read.ReadDateTime).FirstOrDefault();
            // Used only when neither the assigned nor the estimated coordinates gave a location.
            if (location == null && lastHeard != null)
            {
                location = new Location(lastHeard.Latitude, lastHeard.Longitude);
            }
            if (location == null)
            {
                return null;
            }
            var imageState = GetImageState(meter);
            // With no reads, the parent pin's RSSI is 0.
            var pin = new EndpointTrackingPin { Location = location, ImageState = imageState, RSSI = reads.Count > 0 ? reads[0].RSSI : 0 };
            foreach (var read in reads)
            {
                // Child pins keep each read's own position, 0,0 included, and share the parent's
                // icon.
                pin.Children.Add(new EndpointTrackingPin { Location = new Location(read.Latitude, read.Longitude), ImageState = imageState, RSSI = read.RSSI });
            }
            return pin;
        }

        /// <summary>
        /// The pin's icon: the meter's state, with the reading-received icon once it is heard while
        /// the page shows.
        /// </summary>
        LostMeterImageState GetImageState(LostMeter meter)
        {
            bool heardNow = m_HeardNow.Contains(meter.Id);
            // Any state other than Located or Estimated, such as Heard or NotHeard, gets the plain
            // Heard icon whether or not the meter was heard now.
            switch (meter.State)
            {
                case LostMeterState.Located:
                    return heardNow ? LostMeterImageState.Located_ReadingReceived : LostMeterImageState.Located;
                case LostMeterState.Estimated:
                    return heardNow ? LostMeterImageState.Estimated_ReadingReceived : LostMeterImageState.Estimated;
                default:
                    return LostMeterImageState.Heard;
            }
        }

        static bool TryGetLocation(string latitude, string longitude, out Location location)
        {
            location = null;
            // Parsed with the invariant culture, so a dot is always the decimal mark whatever the
            // phone's language; a null, empty or malformed value for either coordinate gives no
            // location.
            if (double.TryParse(latitude, NumberStyles.Float, CultureInfo.InvariantCulture, out var lat)
                && double.TryParse(longitude, NumberStyles.Float, CultureInfo.InvariantCulture, out var lon))
            {
                location = new Location(lat, lon);
            }
            return location != null;
        }

        /// <summary>
        /// A one-way read of a lost meter's endpoint is stored as its read, where the phone is; a
        /// meter not heard before becomes Heard.
        /// </summary>
        public void RadioReadReceived(object sender, RadioRead read)
        {
            // Two-way responses and reads without an endpoint are ignored, so only one-way
            // endpoint reads are matched.
            if (read.TwoWayResponse != null || read.Endpoint == null)
            {
                return;
            }
            // The work is sent to the main thread because it changes collections bound to the
            // view.
            ThreadHelper.RunOnMainThread(() =>
            {
                // An endpoint that isn't a loaded lost meter is dropped; if two meters share an
                // id, the first one in endpoint id order wins.
                var meter = m_LostMeters.FirstOrDefault(m => m.EndpointId == read.Endpoint.EndpointId);
                if (meter == null)
                {
                    return;
                }
                var position = m_CurrentLocationManager.LastKnownPosition;
                // RawRead is the consumption reading when the endpoint supports it, else null; a
                // missing position is stored as 0,0, which GetPin skips when it places a pin.
                var lostMeterRead = new LostMeterRead
                {
                    Id = Guid.NewGuid().ToString(),
                    LostMeterId = meter.Id,
                    ReadDateTime = DateTimeOffset.Now,
                    RawRead = (read.Endpoint as Radio.Communication.SRead.Endpoints.ISupportConsumption)?.Reading.Read.ToString(),
                    Latitude = position?.Latitude ?? 0,
                    Longitude = position?.Longitude ?? 0
                };
                m_Repository.InsertLostMeterRead(lostMeterRead);
                meter.LostMeterReads.Add(lostMeterRead);
                meter.LastHeard = null;
                // Only a NotHeard meter moves to Heard and is written back; the other states are
                // left as they are.
                if (meter.State == LostMeterState.NotHeard)
                {
                    meter.State = LostMeterState.Heard;
                    m_Repository.UpdateLostMeter(meter);
                }
                m_HeardNow.Add(meter.Id);
                // The alert sounds for every matching read while PlayAlerts is checked, not just
                // the first one.
                if (PlayAlerts)
                {
                    m_NotificationAudio.PlayNotification();
                }
                // Refilters from the stored list so the new read, icon and heard flag show at
                // once; a meter excluded by the current filters stays hidden.
                ApplyFilter();
            });
        }

        void ShowGroup(EndpointTrackingPin pin)
        {
            if (pin == null)
            {
                return;
            }
            // A pin with reads shows its child pins; a pin without reads shows itself as the only
            // entry.
            CurrentGroupItems = pin.Children.Count > 0 ? pin.Children : new ObservableCollection<EndpointTrackingPin> { pin };
            IsPopupVisible = true;
        }

        async Task ShowLostMeterAsync(LostMeter meter)
        {
            // A call without a meter falls back to the selected row; with neither, nothing opens.
            meter = meter ?? SelectedLostMeter;
            if (meter != null)
            {
                await m_NavigationService.PushModalAsync(ViewConstants.EndpointTrackingDetailView, meter);
            }
        }
    }

    /// <summary>
    /// A command that runs a task and tells whether it is still running.
    /// </summary>
    public class AsyncCommand : ICommand
    {
        readonly Func<Task> m_Execute;

        public AsyncCommand(Func<Task> execute)
        {
            m_Execute = execute;
        }

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// True from the start of Execute until the task ends, so CanExecute returns false in the
        /// meantime.
        /// </summary>
        public bool IsExecuting { get; private set; }

        public bool CanExecute(object parameter) => !IsExecuting;

        /// <summary>
        /// Execute is async void because ICommand.Execute returns void; the finally block resets
        /// IsExecuting and raises CanExecuteChanged even when the task throws.
        /// </summary>
        public async void Execute(object parameter)
        {
            IsExecuting = true;
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
            try
            {
                await m_Execute();
            }
            finally
            {
                IsExecuting = false;
                CanExecuteChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
