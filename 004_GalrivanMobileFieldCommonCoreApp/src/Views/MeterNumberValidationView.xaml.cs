/*
 * Checks a meter number typed on this page through the view model once entry is completed. Any
 * text change sets a flag, and completion runs VerifyMeterNumberEntry only while that flag is set.
 * A failed check clears the flag and refocuses the entry. The page also focuses the entry when it
 * appears, and shows or hides its back button on messenger events.
 */
using System;
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Galrivan.Mobile.Field.Common.CoreApplication.Events;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Views
{
    public partial class MeterNumberValidationView : GalrivanContentPage<MeterNumberValidationViewModel>
    {
        /// <summary>
        /// Cleared after a failed check, so pressing Completed again without editing does not
        /// re-verify.
        /// </summary>
        private bool textChangeFlag;
        private bool firstLoad;

        public MeterNumberValidationView()
        {
            InitializeComponent();

            Messenger.Default.Register<HideBackButtonEvent>(this, (action) => HideBackButton(action));
        }

        private async void MeterNumberEntry_Completed(object sender, EventArgs e)
        {
            if (Device.RuntimePlatform == "UWP")
            {
                // UWP also requires firstLoad to be false, and firstLoad is reset after every
                // completion.
                if (textChangeFlag && !firstLoad)
                {
                    if (!await ViewModel.VerifyMeterNumberEntry())
                    {
                        textChangeFlag = false;
                        MeterNumberEntryControl.Focus();
                    }
                }
                firstLoad = false;
            }
            else
            {
                if (textChangeFlag)
                {
                    if (!await ViewModel.VerifyMeterNumberEntry())
                    {
                        textChangeFlag = false;
                        MeterNumberEntryControl.Focus();
                    }
                }
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Focus runs on the main thread after the delay, and OnAppearing returns without
            // waiting.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Task.Delay(800); // short delay to give the screen time to display
                MeterNumberEntryControl.Focus();
            });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        private void MeterNumberEntryControl_TextChanged(object sender, TextChangedEventArgs e)
        {
            textChangeFlag = true;
        }

        private void HideBackButton(HideBackButtonEvent e)
        {
            // State true hides the back button; false shows it.
            if (e.State)            
                NavigationPage.SetHasBackButton(this, false);           
            else            
                NavigationPage.SetHasBackButton(this, true);            
        }
    }
}
