using System;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Properties;
using Galrivan.Mobile.Field.Common.CoreApplication.Services.Geolocation;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    /// <summary>
    /// Captures a GPS position for an object (a meter, a lost meter): the capture screens say what
    /// the control shows (CustomizeControl), start listening to the device position
    /// (StartGPSManager), take the position onto the object (StartCapture) and stop listening
    /// (StopGPSManager).
    /// </summary>
    public class GPSCaptureManager : ObservableObject
    {
        readonly ICurrentLocationManager m_CurrentLocationManager;
        readonly ISettingsNavigator m_SettingsNavigator;
        readonly IDialogs m_Dialogs;
        bool m_IsListening;
        Position m_Position;

        public GPSCaptureManager(ICurrentLocationManager currentLocationManager, ISettingsNavigator settingsNavigator, IDialogs dialogs)
        {
            m_CurrentLocationManager = currentLocationManager;
            m_SettingsNavigator = settingsNavigator;
            m_Dialogs = dialogs;
        }

        /// <summary>
        /// The object the captured position is written to.
        /// </summary>
        public IGPSCaptureObject GPSCaptureObject { get; set; }

        public bool IsGPSInfoOneVisible { get; private set; }
        public bool IsGPSInfoTwoVisible { get; private set; }
        public string GPSCaptureObjectInfoOne { get; private set; }
        public string GPSCaptureObjectInfoTwo { get; private set; }
        public bool IsInfoHeaderVisible { get; private set; }
        public bool IsSaveButtonVisible { get; private set; }

        public double GPSCaptureLatitude => m_Position?.Latitude ?? GPSCaptureObject?.Latitude ?? 0;
        public double GPSCaptureLongitude => m_Position?.Longitude ?? GPSCaptureObject?.Longitude ?? 0;

        /// <summary>
        /// What the capture control shows: the two info lines (e.g. address and meter number), the
        /// info header and the save button.
        /// </summary>
        public void CustomizeControl(bool isGPSInfoOneVisible, bool isGPSInfoTwoVisible, string infoOne, string infoTwo, bool isInfoHeaderVisible, bool isSaveButtonVisible)
        {
            IsGPSInfoOneVisible = isGPSInfoOneVisible;
            IsGPSInfoTwoVisible = isGPSInfoTwoVisible;
            GPSCaptureObjectInfoOne = infoOne;
            GPSCaptureObjectInfoTwo = infoTwo;
            IsInfoHeaderVisible = isInfoHeaderVisible;
            IsSaveButtonVisible = isSaveButtonVisible;
            RaisePropertyChanged(string.Empty);
        }

        public void StartGPSManager()
        {
            if (!m_IsListening)
            {
                m_CurrentLocationManager.CurrentLocationChanged += CurrentLocationChanged;
                m_CurrentLocationManager.RegisterLocationSubscriber(this);
                m_IsListening = true;
            }
        }

        public void StopGPSManager()
        {
            if (m_IsListening)
            {
                m_CurrentLocationManager.CurrentLocationChanged -= CurrentLocationChanged;
                m_CurrentLocationManager.UnregisterLocationSubscriber(this);
                m_IsListening = false;
            }
        }

        /// <summary>
        /// Takes the device's current position onto the capture object; with location off the user
        /// may open the location settings.
        /// </summary>
        public async Task StartCapture()
        {
            if (!m_CurrentLocationManager.IsGeolocationEnabled)
            {
                if (await m_Dialogs.ConfirmAsync(Resources.Permissions_LocationToCaptureGPS, Resources.Permissions_InsufficientPermissionsDialogTitle, Resources.Settings, Resources.Cancel))
                {
                    m_SettingsNavigator.OpenSettings(SettingsLocation.GPS);
                }
                return;
            }

            TakePosition(await m_CurrentLocationManager.GetCurrentPositionAsync(TimeSpan.FromMinutes(1)));
        }

        void CurrentLocationChanged(object sender, PositionEventArgs e)
        {
            TakePosition(e.Position);
        }

        void TakePosition(Position position)
        {
            if (position == null)
            {
                return;
            }

            m_Position = position;
            if (GPSCaptureObject != null)
            {
                GPSCaptureObject.Latitude = position.Latitude;
                GPSCaptureObject.Longitude = position.Longitude;
                GPSCaptureObject.Altitude = position.Altitude;
            }

            RaisePropertyChanged(nameof(GPSCaptureLatitude));
            RaisePropertyChanged(nameof(GPSCaptureLongitude));
        }
    }
}
