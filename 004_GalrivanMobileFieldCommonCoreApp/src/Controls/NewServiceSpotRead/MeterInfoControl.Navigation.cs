/*
 * Makes MeterInfoControl an ISimpleNavigationControl whose binding context is the view's own.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls.NewServiceSpotRead
{
    /// <summary>
    /// The MeterInfo view.
    /// </summary>
    public partial class MeterInfoControl : ContentView , ISimpleNavigationControl
    {
        /// <summary>
        /// Explicit implementation, so callers holding the interface reach the same context that
        /// drives this view's bindings.
        /// </summary>
        object ISimpleNavigationControl.BindingContext
        {
            get => base.BindingContext;
            set => base.BindingContext = value;
        }
    }
}
