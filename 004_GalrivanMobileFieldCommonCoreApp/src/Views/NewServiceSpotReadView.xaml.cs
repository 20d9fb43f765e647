/*
 * Shows or hides this page's navigation back button when a HideBackButtonEvent arrives through the
 * MvvmLight default messenger. The constructor subscribes, each appearance subscribes again, and
 * disappearing unsubscribes, so a hidden page ignores the event.
 */
using GalaSoft.MvvmLight.Messaging;
using Galrivan.Mobile.Field.Common.CoreApplication.Events;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Galrivan.Mobile.Field.Common.CoreApplication.Views;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NewServiceSpotReadView : TelemetryContentPage<NewServiceSpotReadViewModel>
    {
		public NewServiceSpotReadView() : this(false)
        {

        }

        public NewServiceSpotReadView(bool notification)
        {
            InitializeComponent();
            Messenger.Default.Register<HideBackButtonEvent>(this, (action) => HideBackButton(action));
        }

        protected override void OnAppearing()
        {
            // Unregistering first keeps one handler: the constructor already registered before the
            // first appearance, and registering again would add a second one.
            Messenger.Default.Unregister<HideBackButtonEvent>(this);
            Messenger.Default.Register<HideBackButtonEvent>(this, (action) => HideBackButton(action));
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // The page stops receiving HideBackButtonEvent while hidden; OnAppearing registers
            // it again when it is shown later.
            Messenger.Default.Unregister<HideBackButtonEvent>(this);
        }

        private void HideBackButton(HideBackButtonEvent e)
        {
            // State true removes the back button and false restores it, so a later event can undo
            // an earlier one.
            if (e.State)
            {
                NavigationPage.SetHasBackButton(this, false);
                return;
            }
            NavigationPage.SetHasBackButton(this, true);
        }
	}
}
