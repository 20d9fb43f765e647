/*
 * Delegate signature for handling a hybrid web view navigation before it completes.
 */
namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls
{
    public delegate void WebViewNavigatingHandler(object sender, HybridWebViewNavigationEventArgs args);
}
