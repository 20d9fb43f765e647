using Android.OS;
using Android.Webkit;
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Galrivan.Mobile.Field.Droid.Renderers;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(HybridWebView), typeof(HybridWebViewRenderer))]
namespace Galrivan.Mobile.Field.Droid.Renderers
{
    /// <summary>
    /// Hybrid web view renderer.
    /// </summary>
    public class HybridWebViewRenderer : WebViewRenderer
    {
        #region constants
        /// <summary>
        /// Defines invokeCSharpAction in the page, forwarding data to the jsBridge object.
        /// </summary>
        const string JavaScriptFunction = "function invokeCSharpAction(data){jsBridge.invokeAction(data);}";
        #endregion

        #region methods
        /// <summary>
        /// Raises the element changed event.
        /// </summary>
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
        {
            base.OnElementChanged(e);

            // event receive for element changed
            if (e.OldElement == null)
            {
                // These settings are applied only when the renderer first attaches to an element.
                this.Control.Settings.JavaScriptEnabled = true;
                this.Control.Settings.JavaScriptCanOpenWindowsAutomatically = true;
                this.Control.Settings.PluginsEnabled = true;
                this.Control.Settings.AllowFileAccess = true;
                this.Control.Settings.SetAppCacheEnabled(false);
                // Passing true also removes cached disk files, not just memory.
                this.Control.ClearCache(true);

                //Clear the Http Cache so new credentials will be sent
                WebViewDatabase.GetInstance(this.Control.Context).ClearHttpAuthUsernamePassword();
                // Stored logins and form data are cleared so the page sends freshly entered
                // credentials.
                WebViewDatabase.GetInstance(this.Control.Context).ClearUsernamePassword();
                WebViewDatabase.GetInstance(this.Control.Context).ClearFormData();
                // The client receives this renderer's element as a HybridWebView, which is null if
                // the element is another type.
                this.Control.SetWebViewClient(new HybridWebViewClient(this.HybridWebView));
            }

            if (e.OldElement != null)
            {
                // When the element is replaced, the old HybridWebView is cleaned up.
                var newWebView = e.OldElement as HybridWebView;
                newWebView.Cleanup();
            }
        }

        /// <summary>
        /// Raises the element property changed event.
        /// </summary>
        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
        }

        /// <summary>
        /// Inject the java script string.
        /// </summary>
        public void InjectJS(string script)
        {
            if (this.Control != null)
            {
                // The javascript: scheme runs the script in the loaded page. Nothing happens
                // before Control exists.
                this.Control.LoadUrl(string.Format("javascript: {0}", script));
            }
        }
        #endregion

        #region proeprties
        /// <summary>
        /// Gets the hybrid web view.
        /// </summary>
        /// <value>The hybrid web view.</value>
        public HybridWebView HybridWebView
        {
            get
            {
                // Null when the element is not a HybridWebView.
                return this.Element as HybridWebView;
            }
        }
        #endregion
    }
}
