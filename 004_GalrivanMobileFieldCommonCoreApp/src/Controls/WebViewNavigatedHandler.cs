/*
 * Delegate signature for handling a hybrid web view's finished navigation.
 */
namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls
{
    public delegate void WebViewNavigatedHandler(object sender, HybridWebViewNavigatedEventArgs args);
}
