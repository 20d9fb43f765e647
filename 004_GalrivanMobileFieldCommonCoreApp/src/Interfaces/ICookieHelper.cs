/*
 * Declares one operation that takes a list of site URIs and a CookieCollection, for deleting
 * cookies of those sites.
 */
using System.Collections.Generic;
using System.Net;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Interfaces
{
    public interface ICookieHelper
    {
        void DeleteAllCookiesForSite(List<System.Uri> UriList, CookieCollection Cookies);
    }
}
