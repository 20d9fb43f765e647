using System.Collections.Generic;
using System.Linq;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Radio.SRead;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Views
{
    /// <summary>
    /// Decides whether the drive-by toolbar button stays, based on radio name, radio type and the
    /// test setup check.
    /// </summary>
    public class ToolBarHelper
    {
        /// <summary>
        /// Mutates and returns the same list passed in. SingleOrDefault throws if two items share
        /// the DriveByToolBarItem id; if none match, Remove gets null and the list is unchanged.
        /// </summary>
        public static IList<ToolbarItem> CheckDriveByStatus(IList<ToolbarItem> toolBarItems, IAppSettings appSettings)
        {
            if (DrivebyTestModeEnabled(appSettings)) //This is for TestIT on the emulators.   It will Enable the DriveTestToolBarItem. 
                return toolBarItems;

            // A virtual radio keeps the button even without an MC3 name. If the name is empty but
            // the type is virtual, the next branch skips StartsWith on the empty name.
            if ((string.IsNullOrEmpty(appSettings.ChoiceConnectRadioName) || !appSettings.ChoiceConnectRadioName.StartsWith("MC3")) && appSettings.ChoiceConnectRadioType != RadioType.Virtual.ToString())     //DriveBy only supported by MC3x.
            {
                var toolbarItem = toolBarItems.SingleOrDefault(x => string.Equals(x.AutomationId, "DriveByToolBarItem"));
                toolBarItems.Remove(toolbarItem);
            }
            else if (!string.IsNullOrEmpty(appSettings.ChoiceConnectRadioName) && (appSettings.ChoiceConnectRadioName.StartsWith("MC3")) && (appSettings.ChoiceConnectRadioType == RadioType.TestIT.ToString() && (Device.RuntimePlatform != Device.UWP)))
            { //In drive by test mode remove drive by toolbar item due to possible conflicts with TestIT toolbar item
                var toolbarItem = toolBarItems.SingleOrDefault(x => string.Equals(x.AutomationId, "DriveByToolBarItem"));
                toolBarItems.Remove(toolbarItem);
            }
            return toolBarItems;
        }

        /// <summary>
        /// True only when a radio name is set, the device id starts with TESTIT and the services
        /// URL names a dev or sqa host.
        /// </summary>
        public static bool DrivebyTestModeEnabled(IAppSettings appSettings)
        {
            if (!string.IsNullOrEmpty(appSettings.ChoiceConnectRadioName) && (appSettings.DeviceId.StartsWith("TESTIT")))
                if ((appSettings.ServicesUrlString.Contains("GalrivanMobileForFCS-dev")) || (appSettings.ServicesUrlString.Contains("GalrivanMobileForFCS-sqa")) || (appSettings.ServicesUrlString.Contains("imafcs-dev")) || (appSettings.ServicesUrlString.Contains("imafcs-sqa")))
                    return true;
            return false;
        }
    }
}
