// Stand-in for Xam.Plugin.Media's CrossMedia: the phone's camera service.
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; } = new PhoneCamera();
    }
}
