/*
 * Code-behind for a XAML-compiled page based on TelemetryContentPage; each constructor only builds
 * the page's declared UI.
 */
using Galrivan.Mobile.Common.Data;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WorkOrderDetailView : TelemetryContentPage
    {
        public WorkOrderDetailView()
        {
            // InitializeComponent builds the XAML-declared elements, which must exist before any
            // code uses them.
            InitializeComponent();
        }
        public WorkOrderDetailView(Customer model)
        {
            InitializeComponent();
        }
    }
}
