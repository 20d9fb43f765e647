/*
 * Rotates ExpandToggle to 0 degrees when StartOfDetails is visible and 180 when hidden, over 100
 * ms. PanelShowHideEvent messages, the Details handler on Android and UWP, and appearing on iOS
 * all trigger it; Details also re-measures the enclosing cell.
 */
using Galrivan.Mobile.Field.Common.CoreApplication.Events;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReadResultsPortraitTemplate : ViewCell
    {
        public ReadResultsPortraitTemplate()
        {
            InitializeComponent();

            // The message's contents are ignored, because PanelAnimation reads only
            // StartOfDetails.
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<PanelShowHideEvent>(this, action => PanelAnimation(action));
        }

        void Details(object sender, System.EventArgs e)
        {
            var image = sender as Image;
            if (image != null)
            {
                // Climbs exactly four parents from the image; if the nesting differs, the cast
                // gives null and the cell is not resized.
                var parentviewcell = image.Parent.Parent.Parent.Parent as ViewCell;
                if (parentviewcell != null)
                {
                    parentviewcell.ForceUpdateSize();
                }
            }

            if (Device.RuntimePlatform == Device.Android || Device.RuntimePlatform == Device.UWP)
            {
                AWAnimate();
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (Device.RuntimePlatform == Device.iOS)
            {
                PanelAnimation(null);
            }
        }

        private void PanelAnimation(PanelShowHideEvent e)
        {
            // The angle comes from visibility rather than toggling, so repeated calls leave the
            // arrow unchanged.
            var currentRotation = StartOfDetails.IsVisible ? 0 : 180;

            ThreadHelper.RunOnMainThread(() =>
            {
                this.ExpandToggle.RotateTo(currentRotation, 100);
            });
        }

        private void AWAnimate()
        {
            var currentRotation = StartOfDetails.IsVisible ? 0 : 180;

            ThreadHelper.RunOnMainThread(() =>
            {
                this.ExpandToggle.RotateTo(currentRotation, 100);
            });

        }
    }
}
