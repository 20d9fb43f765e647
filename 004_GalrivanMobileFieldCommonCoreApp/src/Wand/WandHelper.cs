/*
 * Reports whether the app runs on UWP or Android, and supplies the localized title and
 * route-specific message for a related warning dialog.
 */
using Galrivan.Mobile.Field.Common.CoreApplication.Properties;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Wand
{
    public static class WandHelper
    {
        public static bool IsOSSupported => Xamarin.Forms.Device.RuntimePlatform == "UWP" || Xamarin.Forms.Device.RuntimePlatform == "Android";

        /// <summary>
        /// The route name fills the resource text's format placeholder; a null name formats as
        /// empty.
        /// </summary>
        public static string UnsupportedOSDialogMessage(string routeName) {
            return string.Format(Resources.MultiRouteSelectView_WandReadsWarning_Text, routeName);
        }

        public static string UnsupportedOSDialogTitle => Resources.MultiRouteSelectView_WandReadsWarning_Title;
    }
}
