/*
 * Gives shared code a single object through which it reaches platform services: OS settings,
 * audio, vibration, geolocation, radio registration, image resizing, telemetry, keyboard, file IO,
 * dialogs, secure settings, cryptography, cookies, display, localization, Bluetooth and optical
 * reading.
 */
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Services.Geolocation;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Interfaces
{
    public interface IApplicationObjects
    {
        IOSSettings OperatingSystemSettings { get; }
        INotificationAudio Notificationaudio { get; }
        ISettingsNavigator SettingsNavigator { get; }

        IVibrate Vibrate { get; }

        /// <summary>
        /// This is the only method here; every other member is a read-only property. When isMc3 is
        /// omitted, it is false.
        /// </summary>
        IGeolocator GetGeoLocator(bool isMc3 = false);
        IRadioRegistrar RadioRegistrar { get; }

        IImageResizer ImageResizer { get; }
        ITelemetryManager TelemetryManager { get; }

        IKeyboardManager KeyboardManager { get; }

        ISystemIO SystemIO { get; }
        IDialogs Dialogs { get; }

        ISecureSettings SecureSettings { get; }

        ICryptography Cryptography { get; }

        ICookieHelper CookieHelper { get; }

        IDisplayManager DisplayManager { get; }

        ILocalize Localize { get; }

        IBluetooth Bluetooth { get; }

        IBluetoothSocket BluetoothSocket { get; }

        Optical.IOpticalService OpticalService { get; }
    }
}
