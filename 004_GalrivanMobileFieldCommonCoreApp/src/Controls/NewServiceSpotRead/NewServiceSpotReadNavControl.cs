/*
 * Declares an empty content view that serves as an ISimpleNavigationControl, sharing its
 * Xamarin.Forms binding context through the interface.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls.NewServiceSpotRead
{
    public class NewServiceSpotReadNavControl : ContentView, ISimpleNavigationControl
    {
        public NewServiceSpotReadNavControl()
        {
        }

        /// <summary>
        /// Interface reads and writes go straight to base.BindingContext, so there is only one
        /// context.
        /// </summary>
        object ISimpleNavigationControl.BindingContext
        {
            get => base.BindingContext;
            set => base.BindingContext = value;
        }
    }
}
