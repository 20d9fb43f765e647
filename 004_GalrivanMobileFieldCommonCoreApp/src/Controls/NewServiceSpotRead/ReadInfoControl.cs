/*
 * XAML-compiled view whose own code only loads its markup and lets holders of
 * ISimpleNavigationControl read or set the view's binding context.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Field.Common.CoreApplication.Behaviors;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;


namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls.NewServiceSpotRead
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReadInfoControl : ContentView, ISimpleNavigationControl
    {
        public ReadInfoControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Explicit implementation forwards to the Forms base property, so a context set through
        /// the interface reaches the XAML bindings.
        /// </summary>
        object ISimpleNavigationControl.BindingContext
        {
            get { return base.BindingContext; }
            set { base.BindingContext = value; }
        }
    }
}
