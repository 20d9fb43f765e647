/*
 * Toggles the page's navigation back button in response to HideBackButtonEvent messages from the
 * default messenger. It also hooks MeterReadKeyboard to the hardware keyboard only while the page
 * is visible.
 */
using Galrivan.Mobile.Field.Common.CoreApplication.Events;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Views
{   

    public partial class ReadValidationReEntryView
    {
        #region Constructor

        public ReadValidationReEntryView()
        {
            InitializeComponent();

            // The page itself is the recipient, so each HideBackButtonEvent sent through
            // Messenger.Default reaches this instance.
            Messenger.Default.Register<HideBackButtonEvent>(this, action => HideBackButton(action));
        }

        #endregion

        #region Override Method

        protected override void OnAppearing()
        {
            base.OnAppearing();

            MeterReadKeyboard.RegisterHardwareKeyboard();
        }

        protected override void OnDisappearing()
        {         
            base.OnDisappearing();

            // Undoes the hookup made in OnAppearing, keeping the two calls paired.
            MeterReadKeyboard.UnRegisterHardwareKeyboard();
        }

        #endregion

        #region Event

        void HideBackButton(HideBackButtonEvent e)
        {
            // A true State hides the back button and a false State shows it again.
            if (e.State)
            {
                NavigationPage.SetHasBackButton(this, false);
            }
            else
            {
                NavigationPage.SetHasBackButton(this, true);
            }
        }

        #endregion
    }
}
