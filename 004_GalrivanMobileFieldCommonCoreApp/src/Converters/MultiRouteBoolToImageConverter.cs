using System;
using System.Globalization;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Converters
{
    /// <summary>
    /// The icon of the route list's multi-route button: with no route active it offers to choose
    /// several (the grouped icon); with routes active it offers to stop them (the cancel icon). Its
    /// text is MultiRouteBoolToTextConverter's.
    /// </summary>
    internal class MultiRouteBoolToImageConverter : IValueConverter
    {
        // <inheritdoc/>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (Boolean)value ? ImageSourceHelper.FromFile("Cancel.png") : ImageSourceHelper.FromFile("Grouped.png");
        }

        // <inheritdoc/>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
