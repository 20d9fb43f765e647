/*
 * Code-behind for a page that keeps keyboard focus on the skip code entry, focusing it when the
 * page appears and returning focus whenever no skip code is selected, while passing focus changes
 * and Enter presses to the view model.
 */
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Field.Common.CoreApplication.Events;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SkipCodesView : TelemetryContentPage<SkipCodesViewModel>
    {
        public SkipCodesView()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Focus is posted to the main thread as a queued action rather than set directly
            // inside OnAppearing.
            Device.BeginInvokeOnMainThread(() =>
            {
                SkipCodeEntry.Focus();
            });
        }

        private void CodeEntry_Completed(object sender, EventArgs e)
        {
            // With a code selected, completing the entry is treated as an Enter key press by the
            // view model's shortcut handler.
            if (ViewModel.IsSkipCodeSelected)
            {
                KeyPressEvent keyPressEvent = new KeyPressEvent(Key.Enter);
                ViewModel.KeyboardShortCutHandlerAsync(keyPressEvent);
            }
            else
            {
                SkipCodeEntry.Focus();
            }
        }

        public void CodeEntry_Focused(object sender, EventArgs args)
        {
            // The cast requires this handler to be attached only to Entry controls.
            ViewModel.CodeEntryFocused((Entry)sender);
        }

        public void CodeEntry_UnFocused(object sender, EventArgs args)
        {
            ViewModel.CodeEntryUnFocused((Entry)sender);
        }
    }
}
