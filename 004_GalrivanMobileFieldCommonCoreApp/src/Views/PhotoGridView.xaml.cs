using Galrivan.Mobile.Field.Common.CoreApplication.Events;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms;
using System.Threading.Tasks;
using Galrivan.Mobile.Common.Data;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Views
{
	/// <summary>
    /// Grid view that displays up to 12 photos
    /// </summary>
    public partial class PhotoGridView : TelemetryContentPage<PhotoGridViewModel>
	{
        /// <summary>
        /// Photo Grid View constructor
        /// </summary>
        public PhotoGridView() : this(null)
		{
		}

        /// <summary>
        /// Photo Grid View constructor
        /// </summary>
        /// <param name="navigationParam">Navigation parameter passed to the view model</param>
        public PhotoGridView(PhotoGridViewNavigationParam navigationParam)
        {
            InitializeComponent();
            // Must run after InitializeComponent; the parameterless constructor passes null here,
            // so Initialize must accept a missing parameter.
            ViewModel.Initialize(navigationParam);
        }
		
		/// <summary>
		/// Called on the event after photo grid view appears.
		/// </summary>
		protected override void OnAppearing()
		{
			base.OnAppearing();
			
			// register the error event on photo grid view is appearing
			Messenger.Default.Register<PhotoErrorEvent>(this, async (PhotoErrorEvent action) => await ShowPhotoErrorMessage(action));
		}

		/// <summary>
		/// Called on the event after photo grid view disappears.
		/// </summary>
		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			
			// Unregistering on disappear pairs with the register in OnAppearing, so only a visible
			// page shows the camera alert, and the messenger stops holding this page once it is
			// off screen.
			Messenger.Default.Unregister<PhotoErrorEvent>(this);
		}
		
		/// <summary>
		/// Shows an alert when a photo could not be taken
		/// </summary>
		/// <param name="e">event</param>
		/// <returns></returns>
		private async Task ShowPhotoErrorMessage(PhotoErrorEvent e)
		{
			// The event contents are not read, so every photo error shows the same camera message.
			await DisplayAlert("Error", "Could not take photo.  Please ensure camera is enabled, then try again", "OK");
		}
	}
}
