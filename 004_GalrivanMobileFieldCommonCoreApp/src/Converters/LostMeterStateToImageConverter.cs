using System;
using System.Globalization;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Converters
{
    /// <summary>
    /// The icon of a lost meter's state (LostMeterState, in the lost-meter list) or of a tracking
    /// pin's image state (LostMeterImageState, in the signal strength list): LostMeter_{state}.png.
    /// </summary>
    internal class LostMeterStateToImageConverter : IValueConverter
    {
        // <inheritdoc/>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return ImageSourceHelper.FromFile("blank24x24.png");
            }
            return ImageSourceHelper.FromFile(string.Format("LostMeter_{0}.png", value));
        }

        // <inheritdoc/>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
