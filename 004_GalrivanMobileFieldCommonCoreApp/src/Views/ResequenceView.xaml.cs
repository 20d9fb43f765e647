/*
 * Builds the page's layout and, whenever the page appears, moves input focus to the
 * NewSequenceEntry control.
 */
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Views
{
    public partial class ResequenceView : TelemetryContentPage<ResequenceViewModel>
    {
        public ResequenceView()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Queued on the main thread so the focus call runs after OnAppearing returns rather
            // than during it.
            Device.BeginInvokeOnMainThread(() => NewSequenceEntry.Focus());
        }
    }
}
