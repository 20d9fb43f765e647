/*
 * Maps a progress fraction to a red-to-yellow-to-green color: 0 gives (255,0,0), 0.5 gives
 * (255,255,0) and 1 gives (0,255,0).
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Converters
{
    public class ProgressColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed float; a boxed double or null fails this unboxing cast.
            var relValue = (float) value;

            if (relValue <= 0.5)
            {
                // For example, 0.25 gives tmp 0.5, so color is 127 after truncation and the result
                // is (255,127,0).
                var tmp = relValue * 2;
                var color = (int)Math.Truncate(255 * tmp);
                return Color.FromRgb(255, color, 0);
            }
            else
            {
                // For example, 0.75 gives tmp 0.5 and color 127, so the result is (127,255,0).
                var tmp = (1f-relValue) * 2;
                var color = (int)Math.Truncate(255 * tmp);
                return Color.FromRgb(color, 255, 0);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
