/*
 * Picks the path separator character for the current Xamarin.Forms runtime platform.
 */
using Xamarin.Forms;

namespace Galrivan.Mobile.Common.Interfaces
{
    public static class PathHelper
    {
        private const string UwpRuntimePlatform = "UWP";
        private const char WIN_PATH_SEPARATOR = '\\';
        private const char UNIX_PATH_SEPARATOR = '/';

        public static char PathSeparator
        {
            get
            {
                // Only the UWP platform string yields a backslash; every other platform gets a
                // forward slash. The check runs on each read.
                if (Device.RuntimePlatform == UwpRuntimePlatform)
                {
                    return WIN_PATH_SEPARATOR;
                }

                return UNIX_PATH_SEPARATOR;
            }
        }
    }
}
