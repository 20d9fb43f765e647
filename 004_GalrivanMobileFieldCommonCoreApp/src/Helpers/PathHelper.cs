using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    /// <summary>
    /// Helper class to provide platform specific differences in path characters.
    /// </summary>
    public static class PathHelper
    {
        /// <summary>
        /// Returns the character used in the path to separate directories and/or filenames.
        /// </summary>
        public static char PathSeparator
        {

            get
            {
                // Backslash is used only on UWP; every other platform uses forward slash.
                if (Device.RuntimePlatform != "UWP")
                {
                    return '/';
                }
                else
                {
                    //Assume UWP or Windows desktop
                    return '\\';
                }
            }
        }
    }
}
