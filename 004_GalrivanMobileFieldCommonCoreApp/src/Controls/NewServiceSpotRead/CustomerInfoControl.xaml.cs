/*
 * A XAML-compiled Xamarin.Forms view whose binding context can be set through
 * ISimpleNavigationControl, so the data it shows can be supplied by code that holds only that
 * interface.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls.NewServiceSpotRead
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomerInfoControl : ContentView, ISimpleNavigationControl
    {
        public CustomerInfoControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Forwards to the view's own BindingContext, so a value set through the interface reaches
        /// the XAML bindings.
        /// </summary>
        object ISimpleNavigationControl.BindingContext
        {
            get { return base.BindingContext; }
            set { base.BindingContext = value; }
        }
    }
}
