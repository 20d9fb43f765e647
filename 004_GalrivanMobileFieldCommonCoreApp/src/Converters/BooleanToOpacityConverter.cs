using System;
using System.Globalization;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Converters
{
    /// <summary>
    /// Value converter that dims a view while the bound flag (for example IsLoading) is true.
    /// </summary>
    public class BooleanToOpacityConverter : IValueConverter
    {
        /// <summary>
        /// Opacity of a view whose flag is true.
        /// </summary>
        private const double DimmedOpacity = 0.5;

        /// <summary>
        /// Converts the flag to an opacity: true gives the dimmed opacity, false full opacity.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (Boolean)value ? DimmedOpacity : 1.0;
        }

        /// <summary>
        /// Converts an opacity back to the flag: anything below full opacity is true.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (Double)value < 1.0;
        }
    }
}
