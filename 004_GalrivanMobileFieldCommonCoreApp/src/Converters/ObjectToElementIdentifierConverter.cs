/*
 * Builds an identifier from a bound value by removing every space from its ToString text. When the
 * parameter is a string, that parameter and an underscore are put in front, so "Route 12" with
 * "Btn" gives "Btn_Route12". Null passes through unchanged, and ConvertBack returns its input.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Converters
{
    /// <summary>
    /// Object to Element Identifier
    /// </summary>
    public class ObjectToElementIdentifierConverter : IValueConverter
    {
        /// <inheritdoc/>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                if (parameter != null && parameter is string)
                {
                    return string.Concat(parameter.ToString() , "_" , value.ToString().Replace(" ", string.Empty));
                }

                return value.ToString().Replace(" ", string.Empty);
            }

            return value;
        }

        /// <inheritdoc />
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
