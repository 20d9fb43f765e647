// Stand-in for Xamarin.Essentials' AppInfo: the running program's package name (its entry assembly's name).
namespace Xamarin.Essentials
{
    public static class AppInfo
    {
        public static string PackageName => System.Reflection.Assembly.GetEntryAssembly()?.GetName().Name ?? string.Empty;
    }
}
