/*
 * Clears every cookie in Android's WebView cookie store, choosing the CookieManager calls that
 * match the device's Android version.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Android.OS;
using Android.Webkit;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;

namespace Galrivan.Mobile.Field.Droid.Helpers
{
    public class CookieHelper : ICookieHelper
    {
        public void DeleteAllCookiesForSite(List<Uri> UriList, CookieCollection Cookies)
        {
            CookieManager fCookieMan = CookieManager.Instance;
            // From Lollipop on, removal is asynchronous and takes callbacks (null here, so there
            // is no completion notice), and Flush persists the cleared store. Older versions use
            // the synchronous RemoveAllCookie.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
            {
                fCookieMan.RemoveSessionCookies(null);
                fCookieMan.RemoveExpiredCookie();
                fCookieMan.RemoveAllCookies(null);
                fCookieMan.Flush();
                return;
            }
            else
            {
                fCookieMan.RemoveAllCookie();
            }
        }
    }
}
