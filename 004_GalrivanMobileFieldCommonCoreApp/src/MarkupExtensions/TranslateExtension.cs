/*
 * Turns a XAML resource key into a localized string from the assembly's embedded resources. On iOS
 * and Android it uses the culture reported by the ILocalize service.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Galrivan.Mobile.Field.Common.CoreApplication.MarkupExtensions
{
    [ContentProperty(nameof(Text))]
    internal class TranslateExtension : IMarkupExtension
    {
        readonly CultureInfo ci;
        const string ResourceId = "Galrivan.Mobile.Field.Common.CoreApplication.Properties.Resources";

        public TranslateExtension()
        {
            // On other platforms ci stays null, so GetString uses the resource manager's current
            // UI culture.
            if (Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == Device.Android)
            {
                //initialize with default locale
                ci = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<ILocalize>().GetCurrentCultureInfo();
            }
        }

        public string Text { get; set; }


        public object ProvideValue(IServiceProvider serviceProvider)
		{
			// A null Text gives an empty string without touching the resources.
			if (Text == null)
				return "";

			string translation = null;
 			translation = ResMgr.Value.GetString(Text, ci);
			if (translation == null)
			{
                translation = Text; // returns the key, which is displayed to the user
			}
			return translation;
		}

        /// <summary>
        /// Lazy builds a single ResourceManager that every instance shares, created on the first
        /// translation.
        /// </summary>
        static readonly Lazy<ResourceManager> ResMgr = new Lazy<ResourceManager>(() => new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly));
    }
}
