/*
 * XAML markup extension that turns its Source string into an embedded-resource ImageSource.
 * ContentProperty lets Source be written as the extension's bare argument. A null Source yields
 * null instead of an image.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Extensions
{
    [ContentProperty("Source")]
    public class ImageResourceExtension : IMarkupExtension
    {
        public string Source { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Source == null)
            {
                return null;
            }
            else
            {
                return ImageSource.FromResource(Source);
            }
        }
    }
}
