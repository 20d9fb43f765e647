using System;
using System.Globalization;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Converters
{
    /// <summary>
    /// The map toolbar icon of whether the map follows the GPS (bool): location2.png when it does, location2_off.png when not.
    /// </summary>
    internal class CurrentFollowGpsToImageConverter : IValueConverter
    {
        // <inheritdoc/>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ImageSourceHelper.FromFile(value is bool follow && follow ? "location2.png" : "location2_off.png");
        }

        // <inheritdoc/>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
