using System;
using System.Globalization;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Converters
{
    /// <summary>
    /// Value converter that shows a UTC date and time in the device's local time
    /// </summary>
    public class DateTimeUTCToLocalTimeConverter : IValueConverter
    {
        #region IValueConverter Members
        /// <summary>
        /// Converts a UTC DateTime (as stored, its kind unspecified) to local time.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is DateTime dateTime)
            {
                return DateTime.SpecifyKind(dateTime, DateTimeKind.Utc).ToLocalTime().ToString(culture);
            }
            return null;
        }

        /// <summary>
        /// Converts a local date and time back to UTC.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string text && DateTime.TryParse(text, culture, DateTimeStyles.AssumeLocal, out DateTime local))
            {
                return local.ToUniversalTime();
            }
            return null;
        }

        #endregion
    }
}
