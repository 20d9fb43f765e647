using System;
using System.Globalization;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Converters
{
    /// <summary>
    /// Shows a date and time (DateTimeOffset) in local time; empty for none or for the minimum value
    /// (a lost meter never heard).
    /// </summary>
    internal class DateTimeOffsetConverter : IValueConverter
    {
        // <inheritdoc/>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is DateTimeOffset dateTime) || dateTime == DateTimeOffset.MinValue)
            {
                return string.Empty;
            }
            return dateTime.ToLocalTime().ToString("g", culture);
        }

        // <inheritdoc/>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
