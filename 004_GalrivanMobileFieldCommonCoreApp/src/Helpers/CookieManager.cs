/*
 * Collects cookies, and the URIs they came from, in shared static state. DeleteCookies later hands
 * both to the registered ICookieHelper for removal.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    public static class CookieManager
    {
        public static List<Uri> Uris = new List<Uri>();
        public static CookieCollection CookieJar;

        public static void UpdateCookies(CookieCollection cookies, Uri uri)
        {
            if (CookieJar == null)
            {
                // The first collection passed in becomes the jar itself, not a copy, and later
                // calls add their cookies into that same collection.
                CookieJar = cookies;
            }
            else
            {
                foreach (var cookie in cookies)
                {
                    CookieJar.Add((Cookie)cookie);
                }
            }

			if (uri != null && !Uris.Contains(uri))
			{
				Uris.Add(uri);
			}
        }

        public static void DeleteCookies()
        {
            GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<ICookieHelper>().DeleteAllCookiesForSite(Uris, CookieJar);
        }
    }
}
