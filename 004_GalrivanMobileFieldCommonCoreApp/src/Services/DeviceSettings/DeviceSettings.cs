/*
 * Exposes the keep-screen-on flag by reading and writing Xamarin.Essentials
 * DeviceDisplay.KeepScreenOn directly, holding no state of its own.
 */
using Xamarin.Essentials;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Services.DeviceSettings
{
    public class DeviceSettings : IDeviceSettings
    {
        public bool KeepScreenOn
        {
            get => DeviceDisplay.KeepScreenOn;
            set => DeviceDisplay.KeepScreenOn = value;
        }
    }
}
