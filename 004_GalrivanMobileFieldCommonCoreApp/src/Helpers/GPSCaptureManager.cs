/*
 * Keeps a map pin and the capture buttons in step with either the capture object's stored position
 * or the device's live position. It writes a chosen position into the object and can undo that
 * write. StartGPSManager subscribes to the location manager's change events and StopGPSManager
 * unsubscribes, so the two must be called in pairs; StartCapture asks once for a recent fix. Every
 * fix goes through SetCurrentPosition, and every change to the stored position or the capture
 * state goes through StorePosition, RefreshPin and RaiseCaptureChanged, so the bound properties
 * are raised together. m_CurrentPosition and m_IsCaptured are the shared state behind nearly every
 * computed property.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.AppControllers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Properties;
using Galrivan.Mobile.Field.Common.CoreApplication.Services.Geolocation;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    /// <summary>
    /// Drives the GPS capture control (GPSCaptureControl): follows the device position from the
    /// current location manager while started, and stores a position into GPSCaptureObject when
    /// the user captures it or picks one on the map; Undo puts back what the object held before.
    /// </summary>
    public class GPSCaptureManager : EntityBase
    {
        /// <summary>
        /// How old the last known position may be when the capture starts, and how long to wait
        /// for a new one.
        /// </summary>
        private static readonly TimeSpan CurrentPositionMaxAge = TimeSpan.FromSeconds(30);

        /// <summary>
        /// Accuracy (metres) needed before the position can be captured; the bar is full at 0 m and
        /// empty at twice this.
        /// </summary>
        private const double RequiredAccuracyMeters = 50.0;

        /// <summary>
        /// The location manager is both the event source for live fixes and the source of the
        /// one-shot position in StartCapture.
        /// </summary>
        private readonly ICurrentLocationManager m_CurrentLocationManager;
        private readonly ISettingsNavigator m_SettingsNavigator;
        private readonly IDialogs m_Dialogs;

        private IGPSCaptureObject m_GPSCaptureObject;
        /// <summary>
        /// The latest device fix, null until the first event or a successful StartCapture; accuracy
        /// text, progress, bar colour and capture enablement all read it.
        /// </summary>
        private Position m_CurrentPosition;
        /// <summary>
        /// Guards Start and Stop so the change handler is never attached twice or detached when not
        /// attached.
        /// </summary>
        private bool m_IsStarted;
        /// <summary>
        /// True from a capture or map tap until Undo or a new GPSCaptureObject; it flips the button
        /// to Undo and disables location selection.
        /// </summary>
        private bool m_IsCaptured;
        /// <summary>
        /// Map taps are only stored while this is set; a stored tap clears it.
        /// </summary>
        private bool m_IsSelectingLocation;
        /// <summary>
        /// The object's values from just before the last StorePosition, used by Undo. Neither
        /// capture path stores while m_IsCaptured is true, so these are never overwritten before
        /// they are restored.
        /// </summary>
        private double m_PreviousLatitude;
        private double m_PreviousLongitude;
        private double? m_PreviousAltitude;

        private bool m_IsInfoHeaderVisible;
        private bool m_IsGPSInfoOneVisible;
        private bool m_IsGPSInfoTwoVisible;
        private string m_GPSCaptureObjectInfoOne;
        private string m_GPSCaptureObjectInfoTwo;
        private bool m_IsSaveButtonVisible;
        private bool m_IsLoading;
        private bool m_IsGeoLocationEnabled;
        private string m_GPSCaptureError;

        public GPSCaptureManager(ICurrentLocationManager currentLocationManager, ISettingsNavigator settingsNavigator, IDialogs dialogs)
        {
            m_CurrentLocationManager = currentLocationManager;
            m_SettingsNavigator = settingsNavigator;
            m_Dialogs = dialogs;

            PinLocations = new ObservableCollection<IMeterPinModel>();
            CaptureUndoLocationCommand = new RelayCommand(CaptureUndoLocation);
            // The same command both enters and cancels map selection; only the button text is
            // raised because nothing else reads this flag.
            UserSelectLocationCommand = new RelayCommand(() =>
            {
                m_IsSelectingLocation = !m_IsSelectingLocation;
                RaisePropertyChanged(nameof(SelectLocationButtonText));
            });
            // Receives the tapped map coordinate; UpdateIconPosition ignores it unless selection
            // mode is on.
            UpdateIconPositionCommand = new Command<Xamarin.Forms.Maps.Position>(UpdateIconPosition);
        }

        #region Texts
        public string TitleLabel => "Location";
        public string ItemInfoOneLabel => "Address";
        public string ItemInfoTwoLabel => "Meter Number";
        public string LatLongLabel => "Latitude, Longitude";
        public string GPSAccuracyLabel => "Accuracy:";
        public string AcquiringSignalLabel => "Acquiring GPS signal...";
        public string ButtonTwoLabel => "Save";
        public string GPSCaptureUndoButtonText => m_IsCaptured ? "Undo" : "Capture";
        public string SelectLocationButtonText => m_IsSelectingLocation ? "Tap the Map" : "Select Location";
        /// <summary>
        /// With the 50 m constant this reads "Waiting for an accuracy of 50 m or better".
        /// </summary>
        public string AccuracyMessage => string.Format("Waiting for an accuracy of {0} m or better", RequiredAccuracyMeters);
        #endregion

        #region Control layout
        public bool IsInfoHeaderVisible { get => m_IsInfoHeaderVisible; private set => Set(ref m_IsInfoHeaderVisible, value); }
        public bool IsGPSInfoOneVisible { get => m_IsGPSInfoOneVisible; private set => Set(ref m_IsGPSInfoOneVisible, value); }
        public bool IsGPSInfoTwoVisible { get => m_IsGPSInfoTwoVisible; private set => Set(ref m_IsGPSInfoTwoVisible, value); }
        public string GPSCaptureObjectInfoOne { get => m_GPSCaptureObjectInfoOne; private set => Set(ref m_GPSCaptureObjectInfoOne, value); }
        public string GPSCaptureObjectInfoTwo { get => m_GPSCaptureObjectInfoTwo; private set => Set(ref m_GPSCaptureObjectInfoTwo, value); }

        /// <summary>
        /// The save button beside Capture and Select (a host that closes the control with OnOk).
        /// </summary>
        public bool IsSaveButtonVisible
        {
            get => m_IsSaveButtonVisible;
            private set
            {
                Set(ref m_IsSaveButtonVisible, value);
                // IsSaveButton2Visible is derived from this value, so it must be raised as well.
                RaisePropertyChanged(nameof(IsSaveButton2Visible));
            }
        }

        /// <summary>
        /// The save button under the capture buttons, shown when the location is captured and the
        /// buttons' row has no save button of its own.
        /// </summary>
        public bool IsSaveButton2Visible => !IsSaveButtonVisible && m_IsCaptured && !IsInfoHeaderVisible;

        /// <summary>
        /// Sets what the control shows: the two lines about the object (e.g. address and meter
        /// number), the save button and the current meter's header.
        /// </summary>
        public void CustomizeControl(bool isGPSInfoOneVisible, bool isGPSInfoTwoVisible, string gpsCaptureObjectInfoOne,
                                     string gpsCaptureObjectInfoTwo, bool isSaveButtonVisible, bool isInfoHeaderVisible)
        {
            IsGPSInfoOneVisible = isGPSInfoOneVisible;
            IsGPSInfoTwoVisible = isGPSInfoTwoVisible;
            GPSCaptureObjectInfoOne = gpsCaptureObjectInfoOne;
            GPSCaptureObjectInfoTwo = gpsCaptureObjectInfoTwo;
            // The header flag is set before the save button because the IsSaveButtonVisible setter
            // raises IsSaveButton2Visible, which reads the header flag; this order makes that
            // notification see both new values.
            IsInfoHeaderVisible = isInfoHeaderVisible;
            IsSaveButtonVisible = isSaveButtonVisible;
        }
        #endregion

        #region State
        public bool IsLoading
        {
            get => m_IsLoading;
            private set
            {
                Set(ref m_IsLoading, value);
                // IsLoadingOrGeoLocationEnabled depends on both flags, so each setter raises it.
                RaisePropertyChanged(nameof(IsLoadingOrGeoLocationEnabled));
            }
        }

        public bool IsGeoLocationEnabled
        {
            get => m_IsGeoLocationEnabled;
            private set
            {
                Set(ref m_IsGeoLocationEnabled, value);
                RaisePropertyChanged(nameof(IsLoadingOrGeoLocationEnabled));
            }
        }

        /// <summary>
        /// Stays true while a fetch is running, even before geolocation is known to be enabled.
        /// </summary>
        public bool IsLoadingOrGeoLocationEnabled => IsLoading || IsGeoLocationEnabled;

        public string GPSCaptureError { get => m_GPSCaptureError; private set => Set(ref m_GPSCaptureError, value); }

        /// <summary>
        /// The object the captured position is written to; its stored position is shown as the pin.
        /// </summary>
        public IGPSCaptureObject GPSCaptureObject
        {
            get => m_GPSCaptureObject;
            set
            {
                m_GPSCaptureObject = value;
                // A new object always starts uncaptured, so Undo cannot write the previous
                // object's saved values onto it.
                m_IsCaptured = false;
                RefreshPin();
                RaiseCaptureChanged();
            }
        }

        /// <summary>
        /// The object's position when it has one, else the device's.
        /// </summary>
        public string GPSCaptureLatitude => DisplayedLatitude?.ToString("F6") ?? string.Empty;
        /// <summary>
        /// F6 gives six decimals, e.g. 51.5 shows as "51.500000"; with neither an object position
        /// nor a fix, both strings are empty.
        /// </summary>
        public string GPSCaptureLongitude => DisplayedLongitude?.ToString("F6") ?? string.Empty;

        private double? DisplayedLatitude => ObjectHasPosition ? m_GPSCaptureObject.Latitude : m_CurrentPosition?.Latitude;
        private double? DisplayedLongitude => ObjectHasPosition ? m_GPSCaptureObject.Longitude : m_CurrentPosition?.Longitude;

        /// <summary>
        /// Exactly 0, 0 counts as no position, so such an object shows the device fix; 0, 12 counts
        /// as a position.
        /// </summary>
        private bool ObjectHasPosition => m_GPSCaptureObject != null && (m_GPSCaptureObject.Latitude != 0 || m_GPSCaptureObject.Longitude != 0);

        /// <summary>
        /// F0 rounds to whole metres, e.g. 12.6 becomes "13 m".
        /// </summary>
        public string GPSCaptureAccuracyString => m_CurrentPosition?.Accuracy == null ? string.Empty : string.Format("{0:F0} m", m_CurrentPosition.Accuracy.Value);

        /// <summary>
        /// 1 at a perfect fix, 0 at twice the required accuracy or worse.
        /// </summary>
        public double Progress
        {
            get
            {
                if (m_CurrentPosition?.Accuracy == null)
                {
                    return 0;
                }
                // Worked values: accuracy 25 gives 1 - 25/100 = 0.75, accuracy 50 gives 0.5, and
                // accuracy 120 gives -0.2, which is clamped to 0.
                return Math.Max(0, 1 - m_CurrentPosition.Accuracy.Value / (2 * RequiredAccuracyMeters));
            }
        }

        public Color GPSCaptureBarColor => IsAccurateEnough ? Color.Green : Color.Red;

        /// <summary>
        /// A fix with no accuracy value counts as accurate enough; having no fix at all never does.
        /// </summary>
        private bool IsAccurateEnough => m_CurrentPosition != null && (m_CurrentPosition.Accuracy == null || m_CurrentPosition.Accuracy.Value <= RequiredAccuracyMeters);

        /// <summary>
        /// Capture needs an accurate position; Undo is always possible.
        /// </summary>
        public bool IsCaptureEnabled => m_IsCaptured || (IsGeoLocationEnabled && IsAccurateEnough);

        /// <summary>
        /// Selection is off while a position is captured; Undo has to come first.
        /// </summary>
        public bool SelectLocationEnabled => IsGeoLocationEnabled && !m_IsCaptured;

        public ObservableCollection<IMeterPinModel> PinLocations { get; }

        public ICommand CaptureUndoLocationCommand { get; }
        public ICommand UserSelectLocationCommand { get; }
        public ICommand UpdateIconPositionCommand { get; }
        #endregion

        #region GPS
        /// <summary>
        /// Follows the device position from now on.
        /// </summary>
        public void StartGPSManager()
        {
            // Without this guard a second call would add the handler again, and each fix would
            // then be applied twice.
            if (m_IsStarted)
            {
                return;
            }
            m_IsStarted = true;
            m_CurrentLocationManager.CurrentLocationChanged += OnCurrentLocationChanged;
            m_CurrentLocationManager.RegisterLocationSubscriber(this);
            // Only IsGeolocationEnabled is read here; StartCapture also requires
            // IsGeolocationAvailable.
            IsGeoLocationEnabled = m_CurrentLocationManager.IsGeolocationEnabled;
        }

        public void StopGPSManager()
        {
            if (!m_IsStarted)
            {
                return;
            }
            m_IsStarted = false;
            // The manager's event keeps a reference to this instance until the handler is removed
            // here.
            m_CurrentLocationManager.CurrentLocationChanged -= OnCurrentLocationChanged;
            m_CurrentLocationManager.UnregisterLocationSubscriber(this);
        }

        /// <summary>
        /// Gets a current position; when the GPS is off the user is offered the location settings.
        /// </summary>
        public async Task StartCapture()
        {
            // Both availability and the enabled setting must hold before a fetch is tried.
            IsGeoLocationEnabled = m_CurrentLocationManager.IsGeolocationAvailable && m_CurrentLocationManager.IsGeolocationEnabled;
            if (!IsGeoLocationEnabled)
            {
                GPSCaptureError = "GPS is not enabled";
                // The method returns whatever the user answers, so no fetch happens while GPS is
                // off.
                if (await m_Dialogs.ConfirmAsync(Resources.Permissions_LocationToCaptureGPS, okText: "Settings"))
                {
                    m_SettingsNavigator.OpenSettings(SettingsLocation.GPS);
                }
                return;
            }

            // Clears an error left by an earlier attempt before fetching again.
            GPSCaptureError = null;
            IsLoading = true;
            try
            {
                // Passes the 30-second limit both as the acceptable age of a cached fix and as the
                // wait for a new one.
                var position = await m_CurrentLocationManager.GetCurrentPositionAsync(CurrentPositionMaxAge);
                if (position != null)
                {
                    SetCurrentPosition(position);
                }
                else
                {
                    // A null result keeps the previous m_CurrentPosition and only reports the
                    // error.
                    GPSCaptureError = "No GPS position";
                }
            }
            finally
            {
                // The finally block resets the spinner even when the fetch throws; the exception
                // still reaches the caller.
                IsLoading = false;
            }
        }

        private void OnCurrentLocationChanged(object sender, PositionEventArgs e)
        {
            // Change events may arrive off the UI thread, and SetCurrentPosition raises bound
            // properties and edits the bound pin collection, so it is moved to the main thread.
            ThreadHelper.RunOnMainThread(() => SetCurrentPosition(e.Position));
        }

        private void SetCurrentPosition(Position position)
        {
            m_CurrentPosition = position;
            // Any received fix shows that geolocation works, so it re-enables capture and clears
            // an earlier error.
            IsGeoLocationEnabled = true;
            GPSCaptureError = null;
            RaisePropertyChanged(nameof(GPSCaptureAccuracyString));
            RaisePropertyChanged(nameof(Progress));
            RaisePropertyChanged(nameof(GPSCaptureBarColor));
            RaiseCaptureChanged();
            // The pin, and the map span sent with it, follows the device only when the object has
            // no position of its own.
            if (!ObjectHasPosition)
            {
                RefreshPin();
            }
        }
        #endregion

        #region Capture
        private void CaptureUndoLocation()
        {
            // With no object there is nothing to write to or restore.
            if (m_GPSCaptureObject == null)
            {
                return;
            }
            if (m_IsCaptured)
            {
                // Undo restores all three values, including a null altitude, and does not look at
                // the current fix.
                m_GPSCaptureObject.Latitude = m_PreviousLatitude;
                m_GPSCaptureObject.Longitude = m_PreviousLongitude;
                m_GPSCaptureObject.Altitude = m_PreviousAltitude;
                m_IsCaptured = false;
            }
            else
            {
                // The RelayCommand has no CanExecute, so the accuracy rule behind IsCaptureEnabled
                // is checked again here.
                if (m_CurrentPosition == null || !IsAccurateEnough)
                {
                    return;
                }
                StorePosition(m_CurrentPosition.Latitude, m_CurrentPosition.Longitude, m_CurrentPosition.Altitude);
            }
            RefreshPin();
            RaiseCaptureChanged();
        }

        /// <summary>
        /// A tap on the map while selecting a location stores the tapped position.
        /// </summary>
        private void UpdateIconPosition(Xamarin.Forms.Maps.Position position)
        {
            if (!m_IsSelectingLocation || m_GPSCaptureObject == null || m_IsCaptured)
            {
                return;
            }
            m_IsSelectingLocation = false;
            // A map tap has no altitude, so null is stored; Undo brings back the earlier altitude.
            StorePosition(position.Latitude, position.Longitude, null);
            RefreshPin();
            RaiseCaptureChanged();
        }

        private void StorePosition(double latitude, double longitude, double? altitude)
        {
            // The old values are saved before being overwritten so that CaptureUndoLocation can
            // restore them.
            m_PreviousLatitude = m_GPSCaptureObject.Latitude;
            m_PreviousLongitude = m_GPSCaptureObject.Longitude;
            m_PreviousAltitude = m_GPSCaptureObject.Altitude;
            m_GPSCaptureObject.Latitude = latitude;
            m_GPSCaptureObject.Longitude = longitude;
            m_GPSCaptureObject.Altitude = altitude;
            m_IsCaptured = true;
        }

        private void RefreshPin()
        {
            // The collection is always emptied first, so it holds at most one pin.
            PinLocations.Clear();
            // Both values are null only when the object has no position and there is no fix yet.
            if (DisplayedLatitude == null || DisplayedLongitude == null)
            {
                return;
            }
            // The pin is labelled "Meter" when it shows the object's stored position and "Current
            // Location" when it shows the device fix.
            PinLocations.Add(new ExtendedPin
            {
                Id = m_GPSCaptureObject?.Id,
                Name = ObjectHasPosition ? "Meter" : "Current Location",
                Latitude = DisplayedLatitude.Value,
                Longitude = DisplayedLongitude.Value,
                Type = Xamarin.Forms.Maps.PinType.Place
            });
            // Broadcasts a MapSpan centred on the pin, 0.01 degrees each way, to any recipient
            // registered for that message type.
            Messenger.Default.Send(new Xamarin.Forms.Maps.MapSpan(new Xamarin.Forms.Maps.Position(DisplayedLatitude.Value, DisplayedLongitude.Value), 0.01, 0.01));
        }

        private void RaiseCaptureChanged()
        {
            // Must follow every change to the displayed position or to m_IsCaptured, because all
            // of these properties are computed from them.
            RaisePropertyChanged(nameof(GPSCaptureLatitude));
            RaisePropertyChanged(nameof(GPSCaptureLongitude));
            RaisePropertyChanged(nameof(GPSCaptureUndoButtonText));
            RaisePropertyChanged(nameof(IsCaptureEnabled));
            RaisePropertyChanged(nameof(SelectLocationEnabled));
            RaisePropertyChanged(nameof(SelectLocationButtonText));
            RaisePropertyChanged(nameof(IsSaveButton2Visible));
        }
        #endregion
    }
}
