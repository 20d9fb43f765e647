/*
 * Captures a GPS location for the current session's meter and saves it when the page goes away.
 * The constructor builds a GPSCaptureManager, starts its GPS manager and sets the session meter as
 * its capture object. Appearing registers a cancel-read handler and then starts capture.
 * Disappearing unregisters that handler, stops the GPS manager and then calls SaveData, which
 * writes the meter to the repository and updates every active route.
 */
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Ioc;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Field.Common.CoreApplication.Events;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;

namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
    public class CaptureGpsViewModel : ViewModelBase
    {
        private readonly IRepository m_Repository;
        private IRadioHelper m_RadioHelper;

        public ICurrentLocationManager CurrentLocationManager { get; private set; }
        public ICurrentModelManager CurrentModelManager { get; private set; }

        public override async Task OnAppearing()
        {
            // Registered here and unregistered in OnDisappearing, so cancel-read events reach the
            // radio helper only while the page is shown.
            MessengerInstance.Register<CancelReadAnyEvent>(this, async (action) =>
            {
                await m_RadioHelper.FinishCancelRadioAsync(action);
            });
            await base.OnAppearing();
            await GPSCaptureMgr.StartCapture();
        }

        public override async Task OnDisappearing()
        {
            MessengerInstance.Unregister<CancelReadAnyEvent>(this);
            await base.OnDisappearing();
            GPSCaptureMgr.StopGPSManager();

            // Runs after the GPS manager is stopped, so the meter is written once capture has
            // ended.
            SaveData();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CaptureGpsViewModel"/> class.
        /// </summary>
        [PreferredConstructor]
        public CaptureGpsViewModel(IMobileNavigationService navigationService, ICurrentModelManager modelManager,
                                   IRepository repository, ICurrentLocationManager currentLocationManager, ISettingsNavigator settingsNavigator, ITelemetryManager telemetryManager, IDialogs dialog, IRadioHelper radioHelper) :
            base(navigationService, telemetryManager, dialog)
        {
            CurrentModelManager = modelManager;
            m_Repository = repository;
            m_RadioHelper = radioHelper;

            CurrentLocationManager = currentLocationManager;

            GPSCaptureMgr = new GPSCaptureManager(currentLocationManager, settingsNavigator, dialog);

            GPSCaptureMgr.CustomizeControl(false, false, "", "", false, true);
            GPSCaptureMgr.StartGPSManager();

            // The capture manager is given the same session meter that SaveData later passes to
            // UpdateMeter.
            GPSCaptureMgr.GPSCaptureObject = CurrentModelManager.CurrentMeterSessionInfo.Meter;
        }

        public GPSCaptureManager GPSCaptureMgr { get; private set; }

        public void SaveData()
        {
            m_Repository.UpdateMeter(CurrentModelManager.CurrentMeterSessionInfo.Meter);

            if (CurrentModelManager != null)
            {
                // Each active route refreshes its all-meters-missing-location state after this
                // meter is saved.
                foreach (Route route in CurrentModelManager.ActiveRoutes)
                {
                    route.UpdateAreAllRouteMetersMissingLocation();
                }
            }
        }
    }
}
