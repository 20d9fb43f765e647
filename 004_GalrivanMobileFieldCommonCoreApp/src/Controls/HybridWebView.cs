using System;
using System.Net;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls
{
    /// <summary>
    /// Carries the cookies seen at a completed navigation so they can be mirrored into
    /// CookieManager.
    /// </summary>
    public class HybridWebViewNavigatedEventArgs : EventArgs
    {
        public CookieCollection Cookies { get; set; }

        public Uri CookieUri { get; set; }

        public WebNavigationResult Result { get; set; }

        WebNavigationEvent NavigationEvent { get; }

        public string Url { get; set; }
    }

    /// <summary>
    /// Set Cancel to true to ask that the pending navigation be stopped.
    /// </summary>
    public class HybridWebViewNavigationEventArgs : EventArgs
    {
        public Uri CookieUri;

        public string Url { get; set; }

        public WebNavigationResult Result { get; }

        public CookieCollection Cookies { get; set; }

        public bool Cancel { get; set; }
    }

    /// <summary>
    /// WebView that mirrors cookies into CookieManager on each navigation and passes script
    /// messages to one registered callback.
    /// </summary>
    public class HybridWebView : WebView
    {
        /// <summary>
        /// Holds at most one callback; a second RegisterAction replaces the first.
        /// </summary>
        public Action<string> action;

        public event WebViewNavigatedHandler Navigated;

        public event WebViewNavigatingHandler Navigating;

        /// <summary>
        /// Called after every navigation. Update the CookieManager
        /// with the cookies of this event. Fire the Navigated event.
        /// </summary>
        /// <param name="args">Navigation event args</param>
        public virtual void OnNavigated(HybridWebViewNavigatedEventArgs args)
        {
            // Update CookieManager to mirror cookies in web view
            CookieManager.UpdateCookies(args.Cookies, args.CookieUri);
            // Cookies are updated before subscribers run, so handlers already see the current
            // cookies.
            Navigated?.Invoke(this, args);
        }

        /// <summary>
        /// Called before each navigation. Update the CookieManager
        /// with the cookies of this event. Fire the Navigating event.
        /// </summary>
        /// <param name="args">Navigation event args</param>
        public virtual void OnNavigating(HybridWebViewNavigationEventArgs args)
        {
            // Update CookieManager to mirror cookies in web view
            CookieManager.UpdateCookies(args.Cookies, args.CookieUri);
            Navigating?.Invoke(this, args);
        }

        public void RegisterAction(Action<string> callback)
        {
            action = callback;
        }

        public void Cleanup()
        {
            // Clears the callback so the web view no longer holds the handler's owner.
            action = null;
        }

        /// <summary>
        /// Null data or no registered callback is dropped without an error.
        /// </summary>
        public void InvokeAction(string data)
        {
            if (action == null || data == null)
            {
                return;
            }
            action.Invoke(data);
        }
    }
}
