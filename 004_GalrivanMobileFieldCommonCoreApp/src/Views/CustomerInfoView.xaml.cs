/*
 * Code-behind for a Xamarin.Forms page built on TelemetryContentPage, typed with
 * CustomerInfoViewModel.
 */
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Views
{
    public partial class CustomerInfoView : TelemetryContentPage<CustomerInfoViewModel>
    {
        public CustomerInfoView()
        {
            // Loads the page's XAML markup; without this call, the controls declared there are
            // never created.
            InitializeComponent();
        }
    }
}
