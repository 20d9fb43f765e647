/*
 * Turns the Android default Locale into a .NET CultureInfo and sets the thread culture. The locale
 * string is rewritten from "_" to "-" and a few tags are renamed. If .NET still rejects the tag, a
 * language-only fallback is tried, and then "en". A one-entry cache keyed by the converted string
 * avoids rebuilding the culture on repeated calls.
 */
using System;
using System.Globalization;
using System.Threading;
using Android.Content;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Java.Util;

namespace Galrivan.Mobile.Field.Droid
{
    public class Localize : ILocalize
    {
        public void SetLocale(System.Globalization.CultureInfo ci)
        {
            // Sets both the formatting culture and the resource lookup culture, and only for the
            // calling thread.
            Thread.CurrentThread.CurrentCulture = ci;
            Thread.CurrentThread.CurrentUICulture = ci;
        }
               
            
        /// <summary>
        /// Converted language string from the last lookup; it is paired with CurrentCulture as a
        /// one-entry cache.
        /// </summary>
        private string CachedLanguageString { get; set; }

        private CultureInfo CurrentCulture { get; set; }
        public System.Globalization.CultureInfo GetCurrentCultureInfo()
        {
            //default to en
            var androidLanguage = "en";

            //get current Java.Util.Locale
            var javaLocale = Java.Util.Locale.Default;
            // For example, a Java locale printed as "en_US" becomes "en-US", the form CultureInfo
            // expects.
            var languageString = javaLocale.ToString().Replace("_", "-");

            //convert Android locale to dotnet locale
            androidLanguage = AndroidToDotnetLanguage(languageString);

            // The same converted string as the previous call returns the cached instance without
            // building a new one.
            if (androidLanguage == CachedLanguageString && CurrentCulture != null)
            {
                return CurrentCulture;
            }

            CultureInfo cultureInfo = null;
            try
            {
                cultureInfo = new CultureInfo(androidLanguage);
            }
            catch (CultureNotFoundException)
            {
                try
                {
                    cultureInfo = new CultureInfo(this.ToDotnetFallbackLanguage(new Culture(androidLanguage)));
                }
                catch (CultureNotFoundException)
                {
                    //just default
                    cultureInfo = new CultureInfo("en");
                }
            }

            // The cache is updated only after a culture exists, including the "en" default, so a
            // later call with the same string reuses it.
            CachedLanguageString = androidLanguage;
            CurrentCulture = cultureInfo;

            return cultureInfo;
        }

        string AndroidToDotnetLanguage(string androidLanguage)
        {
            var netLanguage = androidLanguage;
    
            switch (androidLanguage)
            {
                // Malay tags for Brunei, Malaysia and Singapore all collapse to the neutral "ms"
                // culture.
                case "ms-BN":
                case "ms-MY":
                case "ms-SG":
                    netLanguage = "ms";
                    break;
                // Java reports Indonesian with the legacy code "in", while .NET expects "id".
                case "in-ID":
                     netLanguage = "id-ID";
                     break;
                case "gsw-CH":  //Android sends gsw-CH for "German (Switzerland)!?!"
                     netLanguage = "de-CH";
                     break;
            }

            return netLanguage;
        }

        string ToDotnetFallbackLanguage(Culture platCulture)
        {

            var netLanguage = platCulture.LanguageCode;
            

            switch (platCulture.LanguageCode)
            {
                // Any "gsw" code maps to de-CH, matching the gsw-CH case above; every other
                // language code passes through unchanged.
                case "gsw":
                    netLanguage = "de-CH";
                    break;                   
                
            }

            return netLanguage;
        }
    }
}
