// Stand-in for Xamarin.Essentials' DeviceDisplay: the screen of this program's phone (stubs/Android) has no
// power management, so keeping it on is a setting that is only remembered.
namespace Xamarin.Essentials
{
    public static class DeviceDisplay
    {
        public static bool KeepScreenOn { get; set; }
    }
}
