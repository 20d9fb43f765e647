/*
 * Colors a pass/fail status text blue for success-like outcomes and red for everything else. The
 * bound value is compared with Equals against twenty resource strings, so it must carry the same
 * text as the current resources. A null value, or a value whose Equals matches none of them, gets
 * red.
 */
using System;
using System.Globalization;
using Galrivan.Mobile.Field.Common.CoreApplication.Properties;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Converters
{
    /// <summary>
    /// Status to color converter
    /// </summary>
    public class StatusToColorConverter : IValueConverter
    {
        /// <inheritdoc />
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                var status = value;
                // Equals is dispatched on the value's own type, so a string value must match one
                // entry's text exactly, including case. The success list also covers "already"
                // states, valve flow settings from 10 to 90 percent and the no-events status.
                if (status.Equals(Resources.Enum_PassFailErrorCode_Success)
                || status.Equals(Resources.Enum_PassFailErrorCode_ServiceDisconnectionComplete)
                || status.Equals(Resources.Enum_PassFailErrorCode_ServiceConnectionComplete)
                || status.Equals(Resources.Enum_PassFailErrorCode_ServiceWasAlreadyConnected)
                || status.Equals(Resources.Enum_PassFailErrorCode_ServiceWasAlreadyDisconnected)
                || status.Equals(Resources.Enum_PassFailErrorCode_SwitchOrValveIsArmed)
                || status.Equals(Resources.Enum_PassFailErrorCode_SwitchWasAlreadyArmed)
                || status.Equals(Resources.Enum_PassFailErrorCode_ValveSetFor10PercentFlow)
                || status.Equals(Resources.Enum_PassFailErrorCode_ValveSetFor20PercentFlow)
                || status.Equals(Resources.Enum_PassFailErrorCode_ValveSetFor30PercentFlow)
                || status.Equals(Resources.Enum_PassFailErrorCode_ValveSetFor40PercentFlow)
                || status.Equals(Resources.Enum_PassFailErrorCode_ValveSetFor50PercentFlow)
                || status.Equals(Resources.Enum_PassFailErrorCode_ValveSetFor60PercentFlow)
                || status.Equals(Resources.Enum_PassFailErrorCode_ValveSetFor70PercentFlow)
                || status.Equals(Resources.Enum_PassFailErrorCode_ValveSetFor80PercentFlow)
                || status.Equals(Resources.Enum_PassFailErrorCode_ValveSetFor90PercentFlow)
                || status.Equals(Resources.Enum_PassFailErrorCode_SwitchAlreadyOpen_NowDisarmed)
                || status.Equals(Resources.Enum_PassFailErrorCode_DisconnectedButLoadSideVoltagePresent)
                || status.Equals(Resources.Enum_PassFailErrorCode_AlreadyInGeoMode)
                || status.Equals(Resources.Enum_PassFailErrorCode_NoEventsAvailable))
                {
                    return Color.DeepSkyBlue;
                }
                // Any status outside the list, including every failure text, is red.
                return Color.Red;
            }
            // Null is shown red, the same as a failure.
            return Color.Red;
        }

        /// <inheritdoc />
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
