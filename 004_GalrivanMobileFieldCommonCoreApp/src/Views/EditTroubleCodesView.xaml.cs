/*
 * Code-behind for a page with six code entry fields. The constructor passes the chosen apply
 * method to the view model's SaveMethod, and the first field gets focus each time the page
 * appears. Completing a field moves focus to the next one, and focus changes on a field are passed
 * to the view model along with that Entry.
 */
using System;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Galrivan.Mobile.Common.Enumerations;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditTroubleCodesView : TelemetryContentPage<EditTroubleCodesViewModel>
    {
        /// <summary>
        /// Opens the screen with CodesApplyMethod.None as the save method.
        /// </summary>
        public EditTroubleCodesView() : this(CodesApplyMethod.None)
        {
        }

        public EditTroubleCodesView(CodesApplyMethod applyMethod)
        {
            InitializeComponent();

            ViewModel.SaveMethod = applyMethod;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Focus is queued on the main thread rather than set directly, so it runs after
            // OnAppearing returns.
            Device.BeginInvokeOnMainThread(() => { FirstCodeEntry.Focus(); });
        }

        /// <summary>
        /// All six entries share this handler and are told apart by reference. A sender that
        /// matches none of them is ignored.
        /// </summary>
        private void CodeEntry_Completed(object sender, EventArgs e)
        {
            if (FirstCodeEntry == sender)
            {
                SecondCodeEntry.Focus();
            }
            else if (SecondCodeEntry == sender)
            {
                ThirdCodeEntry.Focus();
            }
            else if (ThirdCodeEntry == sender)
            {
                FourthCodeEntry.Focus();
            }
            else if (FourthCodeEntry == sender)
            {
                FifthCodeEntry.Focus();
            }
            else if (FifthCodeEntry == sender)
            {
                SixthCodeEntry.Focus();
            }
            else if (SixthCodeEntry == sender)
            {
                // Completing the last field wraps focus back to the first.
                FirstCodeEntry.Focus();
            }
        }

        public void CodeEntry_Focused(object sender, EventArgs args)
        {
            // The cast throws if this handler is wired to anything other than an Entry.
            ViewModel.CodeEntryFocused((Entry)sender);
        }

        public void CodeEntry_UnFocused(object sender, EventArgs args)
        {
            ViewModel.CodeEntryUnFocused((Entry)sender);
        }
    }
}
