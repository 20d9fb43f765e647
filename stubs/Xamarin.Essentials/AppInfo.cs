// Stand-in for Xamarin.Essentials' AppInfo: the running app's package on the Android stand-in (stubs/Android);
// off the phone (no app installed, e.g. in tests) the entry assembly's name.
namespace Xamarin.Essentials
{
    public static class AppInfo
    {
        public static string PackageName => Android.App.Application.Context?.PackageName
            ?? System.Reflection.Assembly.GetEntryAssembly()?.GetName().Name ?? string.Empty;

        public static string VersionString => Android.App.Application.Context.PackageManager
            .GetPackageInfo(PackageName, Android.Content.PM.PackageInfoFlags.None).VersionName;
    }
}
