using System;
using System.Globalization;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Converters
{
    /// <summary>
    /// Chooses the map type toolbar icon from the map's type (street or satellite).
    /// </summary>
    internal class CurrentMapModeToImageConverter : IValueConverter
    {
        // <inheritdoc/>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ImageSourceHelper.FromFile((MapType)value == MapType.Street ? "Map_Street.png" : "Map_Satellite.png");
        }

        // <inheritdoc/>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
