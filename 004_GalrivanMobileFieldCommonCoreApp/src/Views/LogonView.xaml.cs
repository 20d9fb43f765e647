/*
 * Code-behind for the logon page that builds its XAML controls and, on UWP only, focuses the user
 * name entry each time the page appears.
 */
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Views
{
    public partial class LogonView : TelemetryContentPage<LogonViewModel>
    {
        public LogonView()
        {
            // This creates the XAML-named UserNameEntry field that OnAppearing later focuses.
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (Device.RuntimePlatform == "UWP")
            {
                UserNameEntry.Focus();
            }
        }
    }
}
