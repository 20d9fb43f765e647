// Stand-in for Xamarin.Essentials' DeviceInfo: this program runs as the Android phone (stubs/Android).
namespace Xamarin.Essentials
{
    public static class DeviceInfo
    {
        /// <summary>
        /// Always Android here, whatever the host; Xamarin.Essentials reports the platform the app
        /// is really running on.
        /// </summary>
        public static DevicePlatform Platform => DevicePlatform.Android;
    }

    public readonly struct DevicePlatform
    {
        private readonly string devicePlatform;

        private DevicePlatform(string devicePlatform) => this.devicePlatform = devicePlatform;

        public static DevicePlatform Unknown { get; } = new DevicePlatform("Unknown");
        public static DevicePlatform Android { get; } = new DevicePlatform("Android");
        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");
        public static DevicePlatform UWP { get; } = new DevicePlatform("UWP");

        public static bool operator ==(DevicePlatform left, DevicePlatform right) => left.Equals(right);
        public static bool operator !=(DevicePlatform left, DevicePlatform right) => !left.Equals(right);
        public override bool Equals(object obj) => obj is DevicePlatform other && other.devicePlatform == devicePlatform;
        public override int GetHashCode() => devicePlatform == null ? 0 : devicePlatform.GetHashCode();
        public override string ToString() => devicePlatform ?? string.Empty;
    }
}
