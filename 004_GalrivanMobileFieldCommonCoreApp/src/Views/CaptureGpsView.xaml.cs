using System.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Views
{
    /// <summary>
    /// View for capturing current GPS position
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CaptureGpsView : TelemetryContentPage<CaptureGpsViewModel>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CaptureGpsView"/> class
        /// </summary>>
        public CaptureGpsView()
        {
            // Creates the named GPSCaptureControl field used by OnDisappearing.
            InitializeComponent();
        }

        /// <summary>
        /// Called when the page disappears.
        /// </summary>
        protected override void OnDisappearing()
        {
            // Cleanup runs before the base handler, so the capture control's resources are
            // released every time the page is left, not only when it is destroyed.
            GPSCaptureControl.Cleanup();
            base.OnDisappearing();
        }
    }
}
