using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls.ChangeMeter
{
    /// <summary>
    /// Defines the <see cref="ChangeCustomerMessageControl" />
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangeCustomerMessageControl : ContentView, ISimpleNavigationControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ChangeCustomerMessageControl"/> class.
        /// </summary>
        public ChangeCustomerMessageControl()
        {
            // Builds the child views declared in the XAML; without this call the view stays empty
            // and named elements stay null.
            InitializeComponent();
        }
    }
}
