/*
 * Android WebView client that passes page-load events to a HybridWebView. A page start raises its
 * navigating event with the URL, and a page finish raises navigated with the URL and a cookie URI.
 * HTTP authentication asks the user to sign in through the app's dialog service, and every SSL
 * error cancels the load.
 */
using System;

using Android.Graphics;
using Android.Net.Http;
using Android.Webkit;

using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;

using GalaSoft.MvvmLight.Ioc;

namespace Galrivan.Mobile.Field.Droid.Renderers {

    public class HybridWebViewClient : WebViewClient {

        #region Data 

        private readonly HybridWebView hybridWebView;

        #endregion

        public HybridWebViewClient(HybridWebView hybrid)
        {
            hybridWebView = hybrid;
        }

        #region Methods

        /// <summary>
        /// The override returns void, so the dialog is awaited inside an async void method. The
        /// handler is answered only after the sign-in dialog closes, with either the entered user
        /// ID and password or a cancel.
        /// </summary>
        public override async void OnReceivedHttpAuthRequest(WebView view, HttpAuthHandler handler, string host, string realm)
        {
            SignInResult result = await SimpleIoc.Default.GetInstance<IDialogs>().SignInAsync("Sign in", "Galrivan Mobile for FCS", "OK", "Cancel");
            if (result.Cancel)
            {
                handler.Cancel();
            }
            else
            {
                handler.Proceed(result.UserId, result.Password);
            }

            hybridWebView.OnNavigated(new HybridWebViewNavigatedEventArgs() { Result = Xamarin.Forms.WebNavigationResult.Cancel });
        }

        public override void OnReceivedSslError(WebView view, SslErrorHandler handler, SslError error)
        {
            handler.Cancel();
        }

        public async override void OnPageStarted(WebView view, string url, Bitmap favicon)
        {
            base.OnPageStarted(view, url, favicon);

            hybridWebView.OnNavigating(new HybridWebViewNavigationEventArgs() { Url = url });
        }

        public override void OnPageFinished(WebView view, string url) 
        {
            // Absolute parsing throws on a relative or malformed URL, so the navigated event is
            // raised only for absolute ones.
            hybridWebView.OnNavigated(new HybridWebViewNavigatedEventArgs() { CookieUri = new Uri(url, UriKind.Absolute), Url = url });
        }

        #endregion
    }
}
