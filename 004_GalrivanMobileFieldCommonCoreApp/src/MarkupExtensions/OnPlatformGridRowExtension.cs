/*
 * Lets XAML give a grid row for each platform, returning the row set for the platform the app runs
 * on.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Galrivan.Mobile.Field.Common.CoreApplication.MarkupExtensions
{
    public class OnPlatformGridRowExtension : IMarkupExtension
    {
        public int iOSRow { get; set; }
        public int AndroidRow { get; set; }
        public int UWPRow { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            switch (Device.RuntimePlatform)
            {
                case "Android":
                    return AndroidRow;
                case "iOS":
                    return iOSRow;
                case "UWP":
                    return UWPRow;
                default:
                    // Platforms other than these three have no row setting, so the lookup throws
                    // instead of falling back to row 0.
                    throw new NotSupportedException();
            }
        }
    }
}
