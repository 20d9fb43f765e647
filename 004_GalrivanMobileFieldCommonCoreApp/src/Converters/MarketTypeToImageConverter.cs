using System;
using System.Globalization;
using System.Linq;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Converters
{
    /// <summary>
    /// The market type icon of an endpoint's market type or a meter's category (the icon of the
    /// same name); the blank image for a type without an icon.
    /// </summary>
    internal class MarketTypeToImageConverter : IValueConverter
    {
        static readonly string[] Icons = { "Water", "Gas", "Electric", "Residential", "Commercial", "Industrial", "Irrigation", "Thermal", "Telemetry", "Seasonal" };

        // <inheritdoc/>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var name = value?.ToString();
            if (name == "SteamOrSewer")
            {
                name = "SewerStream";
            }
            return ImageSourceHelper.FromFile(Icons.Contains(name) || name == "SewerStream" ? name + ".png" : "blank24x24.png");
        }

        // <inheritdoc/>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
