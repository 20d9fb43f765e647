/*
 * Turns a bool into the caption for the multi-route toolbar button. False gives the
 * select-multiple-routes text and true gives the stop-active-routes text, each resource string
 * formatted with Environment.NewLine as its argument. Converting back is not supported.
 */
using System;
using System.Globalization;
using Galrivan.Mobile.Field.Common.CoreApplication.Properties;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Converters
{
    internal class MultiRouteBoolToTextConverter : IValueConverter
    {
        // <inheritdoc/>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var result = "";

            // The unboxing cast needs a boxed bool; a null value or a value of any other type
            // throws here instead of reaching either branch.
            if (!(bool)value)
            {
                result = string.Format(Resources.ToolBarIconText_SelectMultipleRoutes, Environment.NewLine);
            }
            else
            {
                result = string.Format(Resources.ToolBarIconText_StopActiveRoutes, Environment.NewLine);
            }
            return result;
        }

        // <inheritdoc/>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
