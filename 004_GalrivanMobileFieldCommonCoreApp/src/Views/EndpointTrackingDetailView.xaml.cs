/*
 * Shows a lost meter's tracking details. The constructor gives the model to the view model, copies
 * its display values, starts GPS, builds the XAML and subscribes to panel show/hide messages. When
 * the page appears, and on each AssignLocation message, the expand image rotates to match whether
 * GPS capture is visible. When the page disappears, the GPS capture control is cleaned up.
 */
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Galrivan.Mobile.Field.Common.CoreApplication.Events;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Galrivan.Mobile.Field.Common.CoreApplication.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EndpointTrackingDetailView : TelemetryContentPage<EndpointTrackingDetailViewModel>
    {
        #region Public Constructors
        public EndpointTrackingDetailView(LostMeter Model)
        {

            IAppSettings settings = SimpleIoc.Default.GetInstance<IAppSettings>();

            // Model is set first so the view-model calls below work on this meter.
            ViewModel.Model = Model;

            ViewModel.SetDisplayValuesToModelValues();

            ViewModel.InitializeGPSManager();

            InitializeComponent();

            //Register for Panel Show Hide Messages
            Messenger.Default.Register<PanelShowHideEvent>(this, delegate (PanelShowHideEvent action)
            {
                PanelAnimation(action);
            });
        }
        #endregion

        #region Overrides
        protected override void OnAppearing()
        {
            base.OnAppearing();
            DoAssignLocationPanelAnimation();
        }

        protected override void OnDisappearing()
        {
            GPSCaptureControl.Cleanup();
            base.OnDisappearing();
        }
        #endregion

        #region Private Methods
        private void PanelAnimation(PanelShowHideEvent e)
        {
            // A null event gives null here and matches no case, so nothing happens. Other panel
            // types are ignored as well.
            switch (e?.Panel)
            {
                case PanelType.AssignLocation:
                    DoAssignLocationPanelAnimation();
                    break;
            }
        }

        private void DoAssignLocationPanelAnimation()
        {
            // When capture is visible the image rotates to 0 degrees, and when hidden to 180, over
            // 150 milliseconds.
            double rotate = ViewModel.IsGPSCaptureVisible ? 0 : 180;

            AssignLocationExpandImage.RotateTo(rotate, 150U);

        }
        #endregion
    }
}
