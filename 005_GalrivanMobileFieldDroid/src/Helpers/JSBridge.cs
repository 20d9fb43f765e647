/*
 * Exposes one method to JavaScript in an Android WebView and hands its string argument to the
 * renderer's element. The renderer is held only weakly, so the bridge does not keep it alive.
 */
using System;
using Android.Webkit;
using Galrivan.Mobile.Field.Droid.Renderers;
using Java.Lang;
using Java.Interop;

namespace Galrivan.Mobile.Field.Droid.Helpers
{
    public class JSBridge : Java.Lang.Object
    {
        readonly WeakReference<HybridWebViewRenderer> hybridWebViewRenderer;

        public JSBridge(HybridWebViewRenderer hybridRenderer)
        {
            hybridWebViewRenderer = new WeakReference<HybridWebViewRenderer>(hybridRenderer);
        }

        /// <summary>
        /// Export sets the name scripts call, and JavascriptInterface makes the method visible to
        /// them.
        /// </summary>
        [Export("invokeAction")]
        [JavascriptInterface]
        public void InvokeAction(string data)
        {
            HybridWebViewRenderer hybridRenderer;

            // If the renderer has already been collected, the call is dropped silently.
            if (hybridWebViewRenderer != null && hybridWebViewRenderer.TryGetTarget(out hybridRenderer))
            {
                hybridRenderer.Element.Eval(data);
            }
        }
    }
}
