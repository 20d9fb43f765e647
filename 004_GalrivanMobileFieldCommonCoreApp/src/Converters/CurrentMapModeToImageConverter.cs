using System;
using System.Globalization;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Converters
{
    /// <summary>
    /// The map toolbar icon of the map's type (MapType): Map_Street.png, Map_Satellite.png or Map_Hybrid.png.
    /// </summary>
    internal class CurrentMapModeToImageConverter : IValueConverter
    {
        // <inheritdoc/>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ImageSourceHelper.FromFile(string.Format("Map_{0}.png", value));
        }

        // <inheritdoc/>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
