/*
 * Exposes drive-by mode as a bindable view of the radio manager's continuous read mode. The
 * constructor subscribes to change events from the settings and the radio manager. When the radio
 * reports a change to IsInReadContinuousMode, IsInDrivebyMode is raised, and the object's own
 * handler turns that into a notification for CurrentDrivebyState, so one radio change yields both
 * notifications. Dispose detaches from the settings and radio manager events.
 */
using System;
using System.ComponentModel;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    public class DriveByState : EntityBase, IDriveByState, IDisposable
    {
        IRadioManager _radioManager;
        IAppSettings _appSettings;
        ICurrentModelManager _currentModelManager;
        bool _hasRfReads;

        public DriveByState(IAppSettings appSettings,
                            IRadioManager radioManager,
                            ICurrentModelManager currentModelManager)
        {
            _appSettings = appSettings;
            _radioManager = radioManager;
            _currentModelManager = currentModelManager;
            ((INotifyPropertyChanged)_appSettings).PropertyChanged += AppSettings_PropertyChanged;
            _radioManager.PropertyChanged += RadioManager_PropertyChanged;
            // Listening to its own events passes each IsInDrivebyMode notification on to
            // CurrentDrivebyState.
            this.PropertyChanged += OnPropertyChanged;
        }

        public void Dispose()
        {
            _radioManager.PropertyChanged -= RadioManager_PropertyChanged;
            ((INotifyPropertyChanged)_appSettings).PropertyChanged -= AppSettings_PropertyChanged;
        }

        private void AppSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {

        }

        void RadioManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change to the radio's continuous read flag matters here, because
            // IsInDrivebyMode reads that flag live and has no field of its own to update.
            if (e.PropertyName == nameof(_radioManager.IsInReadContinuousMode))
            {
                RaisePropertyChanged(nameof(IsInDrivebyMode));
            }
        }

        public void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IsInDrivebyMode))
            {
                RaisePropertyChanged(nameof(CurrentDrivebyState));
            }

        }

        #region IDrivebyState Properties

        /// <summary>
        /// Determines whether or not driveby mode is available to be used for the current radio connection
        /// </summary>
        public bool IsDriveByModeAvailable
        {
            get
            {
                // True when any one of three tests passes: the radio name starts with MC3, the
                // radio type equals the text "ChoiceConnect" from the enum name, or the toolbar's
                // drive-by test mode is on for these settings.
                return _appSettings.ChoiceConnectRadioName.StartsWith("MC3")
                    || _appSettings.ChoiceConnectRadioType == RadioType.ChoiceConnect.ToString()
                    || Views.ToolBarHelper.DrivebyTestModeEnabled(_appSettings);
            }
        }

        public DriveByModeState CurrentDrivebyState
        {
            get
            {
                // Worked out on each read, so true maps to DriveByStarted and false maps to
                // DriveByStopped.
                if (IsInDrivebyMode)
                {
                    return DriveByModeState.DriveByStarted;
                }
                else
                {
                    return DriveByModeState.DriveByStopped;
                }
            }
        }

        public bool HasRFReads
        {
            get
            {
                return _hasRfReads;
            }
            set
            {
                Set(ref _hasRfReads, value);
            }
        }

        public bool IsInDrivebyMode
        {
            get
            {
                return _radioManager.IsInReadContinuousMode;
            }
        }

        #endregion
    }


}
