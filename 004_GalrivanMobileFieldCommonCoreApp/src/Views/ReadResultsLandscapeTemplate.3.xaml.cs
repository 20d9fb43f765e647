using System;
using Xamarin.Forms;
using Galrivan.Mobile.Field.Common.CoreApplication.Events;
using GalaSoft.MvvmLight.Messaging;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
 
namespace Galrivan.Mobile.Field.Common.CoreApplication.Views
{
    public partial class ReadResultsLandscapeTemplate : ViewCell
    {
        /// <summary>
        /// Every row registers with the shared messenger, so one PanelShowHideEvent turns the arrow
        /// of every row to match that row's own panel.
        /// </summary>
        public ReadResultsLandscapeTemplate()
        {
            InitializeComponent();
            Messenger.Default.Register<PanelShowHideEvent>(this, action =>
            {
                PanelAnimation(action);
            });
        }

        void Details(object sender, EventArgs e)
        {
            // Walks up the image, the header grid and RowItem to reach the cell. If the XAML
            // nesting changes, the cast gives null and the row keeps its old height.
            if (sender is Image image && (image.Parent.Parent.Parent as ViewCell) is ViewCell cell)
            {
                // refresh cell
                cell.ForceUpdateSize();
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

            if (Device.RuntimePlatform == Device.UWP)
            {
                RowItem.Margin = new Thickness(0, 0, 15, 0);
            }
        }

        void PanelAnimation(PanelShowHideEvent e)
        {
            // A visible panel gives 0 and a hidden one gives 180, which matches the collapsed
            // Rotation="180" in the XAML.
            var currentRotation = StartOfDetails.IsVisible ? 0 : 180;

            ThreadHelper.RunOnMainThread(() => { ExpandToggle.RotateTo(currentRotation, 100); });
        }

        void AWAnimate()
        {
            var currentRotation = StartOfDetails.IsVisible ? 0 : 180;

            ThreadHelper.RunOnMainThread(() => { ExpandToggle.RotateTo(currentRotation, 100); });
        }
    }
}
