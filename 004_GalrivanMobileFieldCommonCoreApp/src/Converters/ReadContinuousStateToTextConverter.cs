/*
 * Gives the two-line caption for the drive-by toggle button from a DriveByModeState. Started
 * offers "Stop" and stopped offers "Start", each followed by a line break and "Drive-by".
 * Converting back is not supported.
 */
using Galrivan.Mobile.Common.Enumerations;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Converters
{
    internal class ReadContinuousStateToTextConverter : IValueConverter
    {

        // <inheritdoc/>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any state other than DriveByStarted or DriveByStopped, including None, gives an empty label.
            string result = "";

            // The value must be a boxed DriveByModeState; null throws on the unboxing cast before
            // any comparison.
            if ((DriveByModeState)value == DriveByModeState.DriveByStarted)
            {
                result = "Stop" + Environment.NewLine + "Drive-by";
            }
            else if ((DriveByModeState)value == DriveByModeState.DriveByStopped)
            {
                result = "Start" + Environment.NewLine + "Drive-by";

            }
            return result;
        }

        // <inheritdoc/>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
