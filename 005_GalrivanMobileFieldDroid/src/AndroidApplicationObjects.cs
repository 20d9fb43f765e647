/*
 * Builds one instance of each Android platform service when constructed and hands those same
 * instances back through the IApplicationObjects properties, so every caller that asks for, say,
 * SystemIO or Cryptography shares one object and its state. Nothing is created lazily: all
 * construction happens in the constructor, and no property ever replaces its field. The only
 * dependency between the services is the cryptography object, which receives the secure settings
 * store built just before it.
 */
using Android.Content.Res;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Optical;
using Galrivan.Mobile.Field.Common.CoreApplication.Services.Geolocation;
using Galrivan.Mobile.Field.Droid.Helpers;
using Galrivan.Mobile.Field.Droid.Platform;

namespace Galrivan.Mobile.Field.Droid
{
    /// <summary>
    /// Serves as one registry of platform services; each field is assigned once in the constructor
    /// and no member writes it afterwards.
    /// </summary>
    public class AndroidApplicationObjects : IApplicationObjects
    {
        private INotificationAudio m_NotificationAudio;
        private IVibrate m_Vibrate;
        private IOSSettings m_OSsettings;
        private IImageResizer m_ImageResizer;
        private IGeolocator m_Geolocator;
        private IKeyboardManager m_KeyboardManager;
        private ISettingsNavigator m_SettingsNavigator;
        private IRadioRegistrar m_RadioRegistrar;
        private ITelemetryManager m_TelemetryManager;
        private ISystemIO m_SystemIO;
        private IDialogs m_UserDialogs;
        private ISecureSettings m_SecureSettings;
        private ICryptography m_Cryptography;
        private ICookieHelper m_CookieHelper;
        private IDisplayManager m_DisplayManager;
        private ILocalize m_Localize;
        private IBluetoothSocket m_BluetoothSocket;
        private IBluetooth m_Bluetooth;
        private IOpticalService m_OpticalService;

        /// <summary>
        /// Creates every service eagerly, so any constructor that throws here aborts the whole
        /// registry and no partly built object is returned.
        /// </summary>
        public AndroidApplicationObjects(AssetManager assManager)
        {
            m_OSsettings = new AndroidSettings();
            m_ImageResizer = new ImageResizer_Android();
            m_Vibrate = new AndroidVibrate();
            m_NotificationAudio = new AndroidNotificationAudio();
            m_KeyboardManager = new AndroidKeyboardManager();
            m_Geolocator = new Geolocator();
            m_SettingsNavigator = new AndroidSettingsNavigator();
            m_RadioRegistrar = new AndroidRadioRegistrar();
            m_TelemetryManager = new AndroidTelemetryManager();
            m_SystemIO = new AndroidSystemIO();
            m_UserDialogs = new Dialogs();
            m_SecureSettings = new AndroidSecureSettings();
            // Must come after the AndroidSecureSettings line, because the cryptography object is
            // handed the same secure settings instance that the SecureSettings property exposes,
            // so both use one store; moved earlier, it would be passed a null field.
            m_Cryptography = new AndroidCryptography(m_SecureSettings);
            m_CookieHelper = new CookieHelper();
            m_DisplayManager = new AndroidDisplayManager();
            m_Localize = new Localize();
            m_BluetoothSocket = new BluetoothSocket();
            // Qualified with Platform because inside this class the simple name Bluetooth resolves
            // to the Bluetooth property.
            m_Bluetooth = new Platform.Bluetooth();
            m_OpticalService = new OpticalService();
        }

        #region IApplicationObjects Implementation
        public ISecureSettings SecureSettings { get { return m_SecureSettings; } }

        public ISystemIO SystemIO { get { return m_SystemIO; } }

        public IDialogs Dialogs { get { return m_UserDialogs; } }

        public ITelemetryManager TelemetryManager { get { return m_TelemetryManager; } }

        /// <summary>
        /// Returns the single Geolocator built in the constructor, so every caller shares one
        /// location source.
        /// </summary>
        public IGeolocator GetGeoLocator(bool isMc3 = false)
        {
            return m_Geolocator;
        }

        public IImageResizer ImageResizer { get { return m_ImageResizer; } }

        public ISettingsNavigator SettingsNavigator { get { return m_SettingsNavigator; } }

        public INotificationAudio Notificationaudio { get { return m_NotificationAudio; } }

        public IOSSettings OperatingSystemSettings { get { return m_OSsettings; } }

        public IVibrate Vibrate { get { return m_Vibrate; } }

        public IKeyboardManager KeyboardManager { get { return m_KeyboardManager; } }

        public IRadioRegistrar RadioRegistrar { get { return m_RadioRegistrar; } }

        public ICryptography Cryptography { get { return m_Cryptography; } }

        public ICookieHelper CookieHelper { get { return m_CookieHelper; } }

        public IDisplayManager DisplayManager { get { return m_DisplayManager; } }

        public ILocalize Localize { get { return m_Localize; } }

        public IBluetoothSocket BluetoothSocket { get { return m_BluetoothSocket; } }
        public IBluetooth Bluetooth { get { return m_Bluetooth; } }
        public IOpticalService OpticalService { get { return m_OpticalService; } }

        #endregion
    }
}
