/*
 * Edits one lost-meter record in a modal page, keeping the user's changes in display fields and
 * writing them to the model and repository only on Save. The model is passed to the base as null,
 * so it has to be supplied before SetDisplayValuesToModelValues seeds the fields and
 * InitializeGPSManager subscribes to it and starts the GPS helper. OnDisappearing later stops that
 * helper and unsubscribes. Capturing the current position is offered only in the Located state,
 * and captured coordinates reach the display through the model's property-change events. Choosing
 * any other state clears both the model's and the displayed coordinates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Galrivan.Mobile.Field.Common.CoreApplication.Events;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Plugins;
using Xamarin.Forms;
using Resources = Galrivan.Mobile.Field.Common.CoreApplication.Properties.Resources;

namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
    public class EndpointTrackingDetailViewModel : ViewModelBase<LostMeter>
    {
        private IRepository m_Repository;
        private ICurrentLocationManager m_CurrentLocationManager;
        private ISettingsNavigator m_SettingsNavigator;
        private bool m_IsGPSCaptureVisible = false;
        /// <summary>
        /// Entered or captured assigned position; the public getters return the estimated position
        /// instead unless the edited state is Located and these are non-empty.
        /// </summary>
        private string m_DisplayLatitude;
        private string m_DisplayLongitude;
        /// <summary>
        /// Edited state, copied to Model.State only by SaveDisplayChangesToModel.
        /// </summary>
        private LostMeterState m_DisplayState;
        private string m_DisplayAddress;
        private string m_DisplayComments;

        public ICommand SaveCommand { get; }
        public ICommand CancelCommand { get; }
        public ICommand GPSExpandCommand { get; set; }

        public EndpointTrackingDetailViewModel(
            IMobileNavigationService navigationService, 
            IRepository repository, 
            ITelemetryManager telemetryManager, 
            IDialogs dialogs, 
            IViewControlFactory controlFactory, 
            ICurrentLocationManager currentLocationManager, 
            ISettingsNavigator settingsNavigator
        ) : base(navigationService, telemetryManager, dialogs, null)
        {
            m_Repository = repository;
            m_CurrentLocationManager = currentLocationManager;
            m_SettingsNavigator = settingsNavigator;
            // Save and Cancel both close the modal page; only Save writes anything.
            SaveCommand = new RelayCommand(async () => await Save());
            CancelCommand = new RelayCommand(async () => await Cancel());
            GPSExpandCommand = new RelayCommand(async () => await ToggleGPSPane());
        }

        public void InitializeGPSManager()
        {
            // Paired with the unsubscription in OnDisappearing; each call adds another handler, so
            // it belongs once per appearance.
            this.Model.PropertyChanged += LostMeter_PropertyChanged;
            GPSCaptureMgr = new Helpers.GPSCaptureManager(m_CurrentLocationManager, m_SettingsNavigator, Dialogs);

            GPSCaptureMgr.CustomizeControl(false, false, "", "", false, false);
            GPSCaptureMgr.StartGPSManager();
            // Makes the model the capture target; any change to its Latitude or Longitude flows
            // back to the display fields through LostMeter_PropertyChanged.
            GPSCaptureMgr.GPSCaptureObject = this.Model;
            // Reset so that the first show or hide of the pane after initialisation starts a
            // capture.
            GPSCaptureStarted = false;
        }
        public bool IsGPSCaptureEnabled
        {
            get
            {
                // Read from the handheld parameter cache on every get, with false passed as the
                // fallback value.
                return m_Repository.DataCollectorCache.GetHandheldParameterValue<bool>(DataCollectorParameterNames.BoolAllowEnterLocation, false);
            }

        }

        public ImageSource ToggleArrow
        {
            get { return ImageSourceHelper.FromFile("upArrowBig.png"); }

        }
        private bool GPSCaptureStarted { get; set; }

        /// <summary>
        /// Toggle the GPS Capture Panel
        /// </summary>
        internal async Task ToggleGPSPane()
        {
            // Checks the edited state, not Model.State, so choosing Located in the picker is
            // enough, even before saving.
            if (DisplayState != LostMeterState.Located)
            {
                await Dialogs.AlertAsync("Assigning your current location is only available when in a Located state.", null, "Ok");
            }
            else
            {
                IsGPSCaptureVisible = !IsGPSCaptureVisible;
            }
        }

        public bool IsGPSCaptureVisible
        {
            get
            {
                return m_IsGPSCaptureVisible;
            }

            internal set
            {
                m_IsGPSCaptureVisible = value;

                // Any first assignment, showing or hiding, starts capture once. The task is not
                // awaited, so the setter returns before permission and capture finish.
                if (!GPSCaptureStarted)
                {
                    ExecuteGPSCaptureAsync();
                    GPSCaptureStarted = true;
                }
                RaisePropertyChanged("IsGPSCaptureVisible");
                // Sent on every assignment so listeners can react to the assign-location panel
                // toggling.
                MessengerInstance.Send<PanelShowHideEvent>(new PanelShowHideEvent(PanelType.AssignLocation));

            }
        }

        public GPSCaptureManager GPSCaptureMgr { get; private set; }

        #region GPS Capture

        private async Task ExecuteGPSCaptureAsync()
        {
            // Capture runs only when location permission is granted; otherwise the user may choose
            // to jump to the app settings.
            if (await Plugins.Permissions.RequestDevicePermissions(Plugin.Permissions.Abstractions.Permission.Location))
            { 
                await GPSCaptureMgr.StartCapture();
            }
            else
            {
                var result = await Dialogs.ConfirmAsync(Properties.Resources.Permissions_LocationToAccessMap, Properties.Resources.Permissions_InsufficientPermissionsDialogTitle, Properties.Resources.Settings, Properties.Resources.Cancel);

                if (result)
                {
                    Common.CoreApplication.Plugins.Permissions.OpenAppSettings();
                }
            }

           
        }

        #endregion

        public override Task OnDisappearing()
        {
            // Requires InitializeGPSManager to have run, since GPSCaptureMgr is only created
            // there.
            GPSCaptureMgr.StopGPSManager();
            this.Model.PropertyChanged -= LostMeter_PropertyChanged;
            return base.OnDisappearing();
        }

        public async Task Cancel()
        {
            // Zeros the model's working coordinates only; the assigned strings and repository are
            // untouched, and display edits are dropped with the page.
            this.Model.Latitude = 0;
            this.Model.Longitude = 0;

            await m_NavigationService.PopModalAsync(false);
        }

        public async Task Save()
        {
            // The repository is updated only when at least one field differed; the page closes
            // either way.
            if (SaveDisplayChangesToModel())
            {
                m_Repository.UpdateLostMeter(this.Model);
            }

            await m_NavigationService.PopModalAsync(false);
        }

        public ImageSource SaveIcon
        {
            get { return Common.CoreApplication.Helpers.ImageSourceHelper.FromFile("Save.png"); }
        }

        public ImageSource CancelIcon
        {
            get { return Common.CoreApplication.Helpers.ImageSourceHelper.FromFile("Cancel.png"); }
        }

        public List<string> ValidDisplayStateList
        {
            get
            {
                var list = new List<string>();
                // A stored non-Located state offers itself plus Located. A stored Located state
                // offers choices implied by CountRadioHeard: 2 gives [Heard, Located], 5 with both
                // estimates non-empty gives [Estimated, Located], and 5 with an empty estimate
                // gives only [Located]. Any other state yields an empty list.
                switch (this.Model.State)
                {
                    case LostMeterState.NotHeard:
                        list.Add(Resources.LostMeterState_NotHeard);
                        list.Add(Resources.LostMeterState_Located);
                        break;
                    case LostMeterState.Heard:
                        list.Add(Resources.LostMeterState_Heard);
                        list.Add(Resources.LostMeterState_Located);
                        break;
                    case LostMeterState.Estimated:
                        list.Add(Resources.LostMeterState_Estimated);
                        list.Add(Resources.LostMeterState_Located);
                        break;
                    case LostMeterState.Located:
                        if (this.Model.CountRadioHeard == 0)
                            list.Add(Resources.LostMeterState_NotHeard);

                        if (this.Model.CountRadioHeard > 0 && this.Model.CountRadioHeard < 4)
                            list.Add(Resources.LostMeterState_Heard);

                        if (this.Model.CountRadioHeard >= 4 && 
                            this.Model.EstimatedLatitude != "" && 
                            this.Model.EstimatedLongitude != "")
                            list.Add(Resources.LostMeterState_Estimated);

                        list.Add(Resources.LostMeterState_Located);
                        break;
                }
                return list;
            }
        }

        public string SelectedState
        {
            get
            {
                switch (DisplayState)
                {
                    case LostMeterState.NotHeard:
                        return Resources.LostMeterState_NotHeard;
                    case LostMeterState.Heard:
                        return Resources.LostMeterState_Heard;
                    case LostMeterState.Estimated:
                        return Resources.LostMeterState_Estimated;
                    case LostMeterState.Located:
                        return Resources.LostMeterState_Located;
                    default:
                        return "";
                }
            }
            set
            {
                // Matching is against the localised resource strings, so the picker must supply
                // exactly these. An unmatched value leaves DisplayState unchanged but still raises
                // the change.
                if (value == Resources.LostMeterState_Located)
                {
                    this.DisplayState = LostMeterState.Located;
                }
                else if (value == Resources.LostMeterState_Estimated)
                {
                    this.DisplayState = LostMeterState.Estimated;
                    // Leaving Located discards any captured or entered position.
                    ResetLatLongs();
                }
                else if (value == Resources.LostMeterState_Heard)
                {
                    this.DisplayState = LostMeterState.Heard;
                    ResetLatLongs();
                }
                else if (value == Resources.LostMeterState_NotHeard)
                {
                    this.DisplayState = LostMeterState.NotHeard;
                    ResetLatLongs();
                }
                RaisePropertyChanged("SelectedState");
            }
        }

        private void ResetLatLongs()
        {
            this.Model.Latitude = 0;
            this.Model.Longitude = 0;
            // The display strings are set after zeroing the model, so any "0" written by the
            // model's change handler is replaced with empty text.
            DisplayLatitude = "";
            DisplayLongitude = "";
        }

        public string DisplayLatitude
        {
            get
            {
                var lat = Model.EstimatedLatitude == null ? "" : Model.EstimatedLatitude;

                // With an estimate of "45.1", an empty entry shows "45.1" even in Located, while
                // an entry of "45.2" in Located shows "45.2".
                if (DisplayState == LostMeterState.Located && m_DisplayLatitude != "")
                {
                    lat = m_DisplayLatitude;
                }

                return lat;
            }
            set
            {
                // Set notifies only when the backing value changes, although the getter also
                // depends on DisplayState.
                Set(ref m_DisplayLatitude, value);
            }
        }

        public string DisplayLongitude
        {
            get
            {
                var lon = Model.EstimatedLongitude == null ? "" : Model.EstimatedLongitude;

                if (DisplayState == LostMeterState.Located && m_DisplayLongitude != "")
                {
                    lon = m_DisplayLongitude;
                }

                return lon;
            }
            set
            {
                Set(ref m_DisplayLongitude, value);
            }
        }

        public string DisplayReading
        {
            get
            {
                var displayReading = Model.Reading;
                // Null or empty readings show the resource placeholder text.
                if (string.IsNullOrEmpty(displayReading))
                {
                    displayReading = Resources.EndpointTrackingDetailView_NoCurrentReading;
                }
                return displayReading;
            }
        }

        /// <summary>
        /// Plain property that raises no change notification, so bindings on SelectedState and the
        /// coordinates refresh only through their own notifications.
        /// </summary>
        private LostMeterState DisplayState { get { return m_DisplayState; } set { m_DisplayState = value; } }

        public string DisplayAddress
        {
            get { return m_DisplayAddress; } 
            set { Set(ref m_DisplayAddress, value); }
        }

        public string DisplayComments
        {
            get { return m_DisplayComments; }
            set { Set(ref m_DisplayComments, value); }
        }

        internal void SetDisplayValuesToModelValues() 
        {
            DisplayState = Model.State;
            // Null becomes "", which the save comparisons treat as equal to a null model value.
            DisplayAddress = Model.Address ?? "";
            DisplayComments = Model.Comments ?? "";
            DisplayLatitude = Model.AssignedLatitude ?? "";
            DisplayLongitude = Model.AssignedLongitude ?? ""; 
        } 
        
        internal bool SaveDisplayChangesToModel() 
        { 
            var result = false;
            // Result becomes true as soon as any field is written.
            if (Model.State != DisplayState) 
            { 
                this.Model.State = DisplayState; 
                result = true;
            } 
            
            if (this.Model.Address != DisplayAddress) 
            { 
                // Null and "" count as the same, so opening and saving without edits never turns a
                // null address into "".
                if (!(Model.Address == null && DisplayAddress == "")) 
                { 
                    this.Model.Address = DisplayAddress; 
                    result = true;
                } 
            } 
            
            if (this.Model.Comments != DisplayComments) 
            { 
                if (!(Model.Comments == null && DisplayComments == "")) 
                { 
                    this.Model.Comments = DisplayComments; 
                    result = true;
                } 
            }

            // Outside Located the display getters yield the estimated position, so the entered
            // values are compared instead and an untouched assignment stays as it was.
            var latitude = DisplayState == LostMeterState.Located ? DisplayLatitude : m_DisplayLatitude;
            var longitude = DisplayState == LostMeterState.Located ? DisplayLongitude : m_DisplayLongitude;
            // Same null-versus-empty rule. Switching from Located to Heard sets the entries to "",
            // so a stored assigned "45.2" is overwritten with "".
            if (this.Model.AssignedLatitude != latitude)
            {
                if (!(Model.AssignedLatitude == null && latitude == ""))
                {
                    this.Model.AssignedLatitude = latitude;
                    result = true;
                }
            }

            if (this.Model.AssignedLongitude != longitude)
            {
                if (!(Model.AssignedLongitude == null && longitude == ""))
                {
                    this.Model.AssignedLongitude = longitude;
                    result = true;
                }
            }

            return result;
        }

        void LostMeter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Latitude")
            {
                // Mirrors only Latitude and Longitude changes, formatted with ToString, so a model
                // value of 0 shows as "0".
                DisplayLatitude = (sender as LostMeter).Latitude.ToString();
            }

            if (e.PropertyName == "Longitude")
            {
                DisplayLongitude = (sender as LostMeter).Longitude.ToString();
            }
        }
    }
}
