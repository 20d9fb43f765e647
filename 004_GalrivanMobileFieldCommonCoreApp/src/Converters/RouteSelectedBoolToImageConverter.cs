/*
 * Shows a green check image when the bound bool is true and a blank image when it is false. A new
 * ImageSource is created on every call, and converting back is not supported.
 */
using System;
using System.Globalization;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Converters
{
    internal class RouteSelectedBoolToImageConverter : IValueConverter
    {
        // <inheritdoc/>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ImageSource result = ImageSourceHelper.FromFile("blank24x24.png");

            // A null or non-bool value throws on this unboxing cast.
            if ((Boolean)value)
            {
                result = ImageSourceHelper.FromFile("GreenCheck.png");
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
