using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using Galrivan.Mobile.Field.Common.CoreApplication.Events;
using Galrivan.Mobile.Field.Common.CoreApplication.Extensions;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
    /// <summary>
    /// The pin map (MapView): the current meter (MapMode.Meter) or every meter of the active
    /// routes (MapMode.Route) that has a location; a tapped pin can be made the current meter or
    /// navigated to, and the meters without a location open in MissingPinsView.
    /// </summary>
    public class MeterMapViewModel : ViewModelBase
    {
        /// <summary>
        /// MissingPinsView's Make Current goes back past itself and this map to the page that
        /// opened the map.
        /// </summary>
        private const int MissingPinsTimesToNavigateBack = 2;

        private readonly ICurrentModelManager m_CurrentModelManager;
        private IMeterPinModel m_CurrentSelectedItem;
        private string m_MapTitle;
        private string m_PinsLoadedMessage;
        private int m_MissingPinCount;

        public MeterMapViewModel(IMobileNavigationService navigationService, ITelemetryManager telemetryManager, IDialogs dialog,
                                 ICurrentModelManager currentModelManager, IDriveByState drivebyState, IRadioHelper radioHelper)
            : base(navigationService, telemetryManager, dialog)
        {
            m_CurrentModelManager = currentModelManager;
            DrivebyState = drivebyState;
            MeterPins = new ObservableCollection<MeterPinModel>();

            ShowDetailCommand = new RelayCommand<IMeterPinModel>(pin => CurrentSelectedItem = FindPin(pin));
            MakeCurrentMeter = new RelayCommand(() =>
            {
                m_CurrentModelManager.SetCurrentMeterSession(CurrentSelectedItem.Id);
                m_NavigationService.GoBack();
            });
            NavigateCommand = new RelayCommand(() => ((MeterPinModel)CurrentSelectedItem).NavigateExternalMapCommand.Execute(null));
            MissingPinsCommand = new RelayCommand(() => m_NavigationService.NavigateTo(ViewConstants.MissingPinsView, MissingPinsTimesToNavigateBack));
            ReadContinuousCommand = RadioHelper.DriveByCommand(radioHelper);
        }

        public IDriveByState DrivebyState { get; }

        public ObservableCollection<MeterPinModel> MeterPins { get; }

        /// <summary>
        /// The map's pins (the same pins as MeterPins).
        /// </summary>
        public ObservableCollection<MeterPinModel> PinLocations => MeterPins;

        public Position MapCenterPosition { get; private set; }

        /// <summary>
        /// From the centre to the farthest pin.
        /// </summary>
        public Distance MapDistance { get; private set; }

        public string MapTitle { get => m_MapTitle; private set => Set(ref m_MapTitle, value); }

        public string PinsLoadedMessage { get => m_PinsLoadedMessage; private set => Set(ref m_PinsLoadedMessage, value); }

        public bool ShowPinsLoadedMessage => m_MissingPinCount > 0;

        public IMeterPinModel CurrentSelectedItem
        {
            get => m_CurrentSelectedItem;
            set
            {
                Set(ref m_CurrentSelectedItem, value);
                RaisePropertyChanged(nameof(HasSelectedPin));
                RaisePropertyChanged(nameof(ShowMakeCurrentMeter));
            }
        }

        public bool HasSelectedPin => CurrentSelectedItem != null;

        public bool ShowMakeCurrentMeter => CurrentSelectedItem != null && CurrentSelectedItem.Id != m_CurrentModelManager.CurrentMeterSessionInfo?.MeterId;

        public ICommand ShowDetailCommand { get; }
        public ICommand MakeCurrentMeter { get; }
        public ICommand NavigateCommand { get; }
        public ICommand MissingPinsCommand { get; }
        public ICommand ReadContinuousCommand { get; }

        /// <summary>
        /// Loads the pins of the mode and asks the page to show them.
        /// </summary>
        public void Initialize(MapMode mode)
        {
            IsLoading = true;
            MapTitle = mode == MapMode.Meter ? "Meter Map" : "Route Map";
            var meters = mode == MapMode.Meter
                ? new[] { m_CurrentModelManager.CurrentMeterSessionInfo }.Where(info => info != null).ToList()
                : m_CurrentModelManager.AllMeterSessionInfoProxyList.ToList();

            MeterPins.Clear();
            foreach (var info in meters.Where(info => info.Meter.HasGPS()))
            {
                MeterPins.Add(NewPin(info, m_CurrentModelManager, m_NavigationService));
            }
            m_MissingPinCount = meters.Count - MeterPins.Count;
            PinsLoadedMessage = string.Format("{0} of {1} meters have no location", m_MissingPinCount, meters.Count);
            RaisePropertyChanged(nameof(ShowPinsLoadedMessage));

            if (MeterPins.Count > 0)
            {
                var center = Mapping.MapHelper.CalculateCenter(MeterPins.Select(pin => new Mapping.Location(pin.Latitude, pin.Longitude)).ToList());
                MapCenterPosition = center.Geoposition;
                var centerPin = new Pin { Position = MapCenterPosition };
                MapDistance = Distance.FromMiles(Helpers.MapHelper.GetGreatestDistanceBetweenCenterPinAndOtherPinsInMiles(centerPin, MeterPins.ToPins()));
            }
            IsLoading = false;
            // The page starts listening for it only after this returns, so the main loop sends it.
            Device.BeginInvokeOnMainThread(() => Messenger.Default.Send(new UpdatePinsEvent()));
        }

        /// <summary>
        /// The pin of a meter session, which makes it current or navigates to its address.
        /// </summary>
        internal static MeterPinModel NewPin(MeterSessionInfoProxy info, ICurrentModelManager currentModelManager, IMobileNavigationService navigationService)
        {
            return new MeterPinModel(currentModelManager, navigationService)
            {
                Id = info.MeterId,
                Name = info.FullName,
                Address = info.FullAddress,
                Latitude = info.Meter.Latitude,
                Longitude = info.Meter.Longitude,
                Type = PinType.Place
            };
        }

        /// <summary>
        /// The page hands on a copy of the tapped pin (label, address and position).
        /// </summary>
        private IMeterPinModel FindPin(IMeterPinModel pin)
        {
            if (pin == null)
            {
                return null;
            }
            return MeterPins.FirstOrDefault(p => p.Name == pin.Name && p.Address == pin.Address
                                                 && new Position(p.Latitude, p.Longitude) == new Position(pin.Latitude, pin.Longitude));
        }
    }
}
