/*
 * Keeps a radio read results page in step with its layout and the filter panel. Each panel
 * show/hide message, and each appearance of the page, turns the arrow image to match the stored
 * panel state. Each size allocation picks the portrait or landscape row template for the list,
 * replacing it only when the choice differs from the one already set.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Galrivan.Mobile.Field.Common.CoreApplication.Events;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Diagnostics;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Views
{
    /// <summary>
    /// Shows the results of radio reads
    /// </summary>
    public partial class ReadResultsView : TelemetryContentPage<ReadResultsViewModel>
    {
        /// <summary>
        /// Null until the first size allocation, so the first layout sets a template; afterwards it
        /// records whether the portrait template is set.
        /// </summary>
        private bool? isPortraitTemplate;

        /// <summary>
        /// Constructor
        /// </summary>
        public ReadResultsView ()
		{
            InitializeComponent ();

            Messenger.Default.Register<PanelShowHideEvent>(this, (action) =>
            {
                PanelAnimation(action);
            });
        }

        private void PanelAnimation(PanelShowHideEvent e)
        {
            // The angle comes from the stored setting, not the message: open gives 0 degrees and
            // closed gives 180, so passing null is harmless.
            int currentRotation = ViewModel.AppSettings.EndpointToolsFilterPanelOpen ? 0 : 180;
            // The 100 ms rotation is run through the main-thread helper because it changes the
            // view.
            ThreadHelper.RunOnMainThread(() => {

                ArrowImage.RotateTo(currentRotation, 100);

            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            PanelAnimation(null);

        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // Only a phone in portrait gets the portrait template; a tablet in either orientation,
            // or a phone in landscape, gets the landscape one.
            if (ViewModel.IsPortrait && ViewModel.IsPhone)
            {
                // For example, rotating a phone back to portrait finds false here and swaps
                // templates, while further size changes in portrait find true and skip rebuilding.
                if (isPortraitTemplate == null || !isPortraitTemplate.Value)
                {
                    listView.ItemTemplate = new DataTemplate(typeof(ReadResultsPortraitTemplate));
                    isPortraitTemplate = true;
                }
            }
            else
            {
                if (isPortraitTemplate == null || isPortraitTemplate.Value)
                {
                    listView.ItemTemplate = new DataTemplate(typeof(ReadResultsLandscapeTemplate));
                    isPortraitTemplate = false;
                }
            }
        }
    }
}
