using GalaSoft.MvvmLight.Messaging;
using Galrivan.Mobile.Field.Common.CoreApplication.Events;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Views
{
    /// <summary>
    /// The change meter view.
    /// It contains the sequence of all activities for changing the meter
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangeMeterView : TelemetryContentPage<ChangeMeterViewModel>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ChangeMeterView()
        {
            InitializeComponent();
            // Registered in the constructor, unregistered in OnDisappearing and registered again
            // in OnAppearing, so the same instance keeps receiving HideBackButtonEvent when shown.
            Messenger.Default.Register<HideBackButtonEvent>(this, (action) => HideBackButton(action));

        }

        protected override void OnAppearing()
        {
            Messenger.Default.Unregister<HideBackButtonEvent>(this);
            Messenger.Default.Register<HideBackButtonEvent>(this, (action) => HideBackButton(action));
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Drops the messenger's registration for this page so the handler stops running once
            // the page is off screen.
            Messenger.Default.Unregister<HideBackButtonEvent>(this);
        }
      
        private void HideBackButton(HideBackButtonEvent e)
        {
            // hide back button to avoid showing the wizard steps
            if (e.State)
            {
                // Stops the technician from stepping back into earlier wizard steps.
                NavigationPage.SetHasBackButton(this, false);
            }
            else
            {
                NavigationPage.SetHasBackButton(this, true);
            } 
        }
    }
}
