/*
 * StackLayout code-behind whose layout comes from XAML markup loaded at construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Internals;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls
{
    public partial class WorkOrderStackLayout : StackLayout
    {
        public WorkOrderStackLayout()
        {
            // Loads the markup; without it the layout stays empty.
            InitializeComponent();
        }
    }
}
