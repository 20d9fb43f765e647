using Galrivan.Mobile.Common.Enumerations;
using System;
using System.Globalization;
using Xamarin.Forms;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Converters
{
    /// <summary>
    /// Chooses the drive-by toolbar icon. The icon shows the action the button will take, not the
    /// current state.
    /// </summary>
    internal class ReadContinuousStateToImageConverter : IValueConverter
    {

        // <inheritdoc/>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The blank image is the fallback for None (no drive-by) and for any state that is not listed
            // below.
            ImageSource result = ImageSourceHelper.FromFile("blank24x24.png");

            if ((DriveByModeState)value == DriveByModeState.None)
            {
                return result;
            }
            else if ((DriveByModeState)value == DriveByModeState.DriveByStarted)
            {
                // While drive-by is started, the button offers to stop it, so the running icon is
                // shown.
                result = ImageSourceHelper.FromFile("Drive_by_Running.png");
            }
            else if ((DriveByModeState)value == DriveByModeState.DriveByStopped)
            {
                // While drive-by is stopped, the button offers to start it again.
                result = ImageSourceHelper.FromFile("Drive_by_Start.png");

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
