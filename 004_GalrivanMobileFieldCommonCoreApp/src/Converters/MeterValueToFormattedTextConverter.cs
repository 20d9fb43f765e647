using System;
using System.Globalization;
using Galrivan.Mobile.Common.Data;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Converters
{
    /// <summary>
    /// Shows a meter session's stored read (the read entry panel): its meter value, or nothing
    /// while there is none.
    /// </summary>
    public class MeterValueToFormattedTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var formattedText = new FormattedString();
            if (value is MeterSession meterSession && !string.IsNullOrEmpty(meterSession.MeterValue))
            {
                formattedText.Spans.Add(new Span { Text = meterSession.MeterValue });
            }
            return formattedText;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
