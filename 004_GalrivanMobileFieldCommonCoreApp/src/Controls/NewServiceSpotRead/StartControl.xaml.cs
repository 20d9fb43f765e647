/*
 * Code-behind for a XAML content view whose constructor only loads its compiled markup; it also
 * implements ISimpleNavigationControl.
 */
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls.NewServiceSpotRead
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StartControl : ContentView, ISimpleNavigationControl
    {
        public StartControl()
        {
            // InitializeComponent builds the XAML-declared child elements, so they are unavailable
            // before this call.
            InitializeComponent(); 
        }         
    }    
}
