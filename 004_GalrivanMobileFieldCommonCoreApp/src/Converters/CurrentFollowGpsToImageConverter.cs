using System;
using System.Globalization;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Converters
{
    /// <summary>
    /// Chooses the follow-GPS toolbar icon: the location icon while the map follows the GPS,
    /// the crossed-out one while it does not.
    /// </summary>
    internal class CurrentFollowGpsToImageConverter : IValueConverter
    {
        // <inheritdoc/>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ImageSourceHelper.FromFile(string.Format((bool)value ? "{0}Images/location2.png" : "{0}Images/location2_off.png", Device.RuntimePlatform));
        }

        // <inheritdoc/>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
