/*
 * An otherwise empty Xamarin.Forms view that joins simple navigation, exposing the interface's
 * BindingContext as the view's own binding context.
 */
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls.SkipAllMissedReads
{
    class SkipAllMissedReadsNavControl : ContentView, ISimpleNavigationControl
    {
        public SkipAllMissedReadsNavControl()
        {
           
        }

        object ISimpleNavigationControl.BindingContext { get => BindingContext; set => BindingContext = value; }
    }
}
