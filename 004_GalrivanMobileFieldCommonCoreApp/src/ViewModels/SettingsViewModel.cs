/*
 * Copies the stored app settings into bindable fields when the view model is built, lets the page
 * edit those copies, and writes all of them back only when SaveCommand runs. Until a save, edits
 * touch nothing but the fields, so leaving the page without saving discards them. A save also
 * records that the settings page has been shown and sets a message for the page to display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Services.DriveByMissedAlert;
using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
    /// <summary>
    /// View model of SettingsView: the device's settings are edited on the page and written to the
    /// app settings when saved.
    /// </summary>
    public class SettingsViewModel : ViewModelBase
    {
        /// <summary>
        /// This is the only store that is read or written: Load reads it in the constructor, and
        /// Save writes it.
        /// </summary>
        private readonly IAppSettings m_AppSettings;
        private string m_DeviceId;
        private string m_ServicesUrlString;
        private string m_IdentityServerUrlString;
        private string m_ChoiceConnectRadioType;
        private string m_ChoiceConnectRadioName;
        private string m_ChoiceConnectRadioPort;
        private bool m_CameraEnabled;
        private bool m_DriveByMissedAlertEnabled;
        private MissedAlertRangeUnit m_DriveByMissedAlertRangeUnit;
        private double m_DriveByMissedAlertReadingRadius;
        /// <summary>
        /// Stays null until the first save, because Load does not set it.
        /// </summary>
        private string m_Message;

        public SettingsViewModel(IMobileNavigationService navigationService, ITelemetryManager telemetryManager, IDialogs dialog, IAppSettings appSettings)
            : base(navigationService, telemetryManager, dialog)
        {
            m_AppSettings = appSettings;
            SaveCommand = new RelayCommand(Save);
            // Load runs through the property setters, so each stored value raises PropertyChanged
            // as it is copied in.
            Load();
        }

        public string DeviceId { get => m_DeviceId; set => Set(ref m_DeviceId, value); }

        public string ServicesUrlString { get => m_ServicesUrlString; set => Set(ref m_ServicesUrlString, value); }

        /// <summary>
        /// The sign-in service; while it answers, log-on goes through it.
        /// </summary>
        public string IdentityServerUrlString { get => m_IdentityServerUrlString; set => Set(ref m_IdentityServerUrlString, value); }

        /// <summary>
        /// The radio the app reads through (Virtual: the simulated MC3).
        /// </summary>
        public string ChoiceConnectRadioType { get => m_ChoiceConnectRadioType; set => Set(ref m_ChoiceConnectRadioType, value); }

        /// <summary>
        /// The radio's name and port (its Bluetooth address; the simulated MC3 is "MC3 Simulator" on "Fake01").
        /// </summary>
        public string ChoiceConnectRadioName { get => m_ChoiceConnectRadioName; set => Set(ref m_ChoiceConnectRadioName, value); }

        public string ChoiceConnectRadioPort { get => m_ChoiceConnectRadioPort; set => Set(ref m_ChoiceConnectRadioPort, value); }

        /// <summary>
        /// The names of the RadioType enum, offered as the choices for ChoiceConnectRadioType,
        /// which is stored as a string.
        /// </summary>
        public List<string> RadioTypes { get; } = Enum.GetNames(typeof(RadioType)).ToList();

        public bool CameraEnabled { get => m_CameraEnabled; set => Set(ref m_CameraEnabled, value); }

        public bool DriveByMissedAlertEnabled { get => m_DriveByMissedAlertEnabled; set => Set(ref m_DriveByMissedAlertEnabled, value); }

        public MissedAlertRangeUnit DriveByMissedAlertRangeUnit { get => m_DriveByMissedAlertRangeUnit; set => Set(ref m_DriveByMissedAlertRangeUnit, value); }

        public double DriveByMissedAlertReadingRadius { get => m_DriveByMissedAlertReadingRadius; set => Set(ref m_DriveByMissedAlertReadingRadius, value); }

        /// <summary>
        /// What the last save did.
        /// </summary>
        public string Message { get => m_Message; set => Set(ref m_Message, value); }

        public ICommand SaveCommand { get; }

        /// <summary>
        /// Shows the settings as they are stored.
        /// </summary>
        private void Load()
        {
            // The same ten settings appear in Save. A setting added to one method must be added to
            // the other, or it will either never show or never save.
            DeviceId = m_AppSettings.DeviceId;
            ServicesUrlString = m_AppSettings.ServicesUrlString;
            IdentityServerUrlString = m_AppSettings.IdentityServerUrlString;
            ChoiceConnectRadioType = m_AppSettings.ChoiceConnectRadioType;
            ChoiceConnectRadioName = m_AppSettings.ChoiceConnectRadioName;
            ChoiceConnectRadioPort = m_AppSettings.ChoiceConnectRadioPort;
            CameraEnabled = m_AppSettings.CameraEnabled;
            DriveByMissedAlertEnabled = m_AppSettings.DriveByMissedAlertEnabled;
            DriveByMissedAlertRangeUnit = m_AppSettings.DriveByMissedAlertRangeUnit;
            DriveByMissedAlertReadingRadius = m_AppSettings.DriveByMissedAlertReadingRadius;
        }

        /// <summary>
        /// Writes the page's values to the app settings.
        /// </summary>
        private void Save()
        {
            // All ten values are written back, whether or not they were edited.
            m_AppSettings.DeviceId = DeviceId;
            m_AppSettings.ServicesUrlString = ServicesUrlString;
            m_AppSettings.IdentityServerUrlString = IdentityServerUrlString;
            m_AppSettings.ChoiceConnectRadioType = ChoiceConnectRadioType;
            m_AppSettings.ChoiceConnectRadioName = ChoiceConnectRadioName;
            m_AppSettings.ChoiceConnectRadioPort = ChoiceConnectRadioPort;
            m_AppSettings.CameraEnabled = CameraEnabled;
            m_AppSettings.DriveByMissedAlertEnabled = DriveByMissedAlertEnabled;
            m_AppSettings.DriveByMissedAlertRangeUnit = DriveByMissedAlertRangeUnit;
            m_AppSettings.DriveByMissedAlertReadingRadius = DriveByMissedAlertReadingRadius;
            // Saving always marks the settings page as shown.
            m_AppSettings.HasShownSettingsPage = true;
            m_TelemetryManager.TrackEvent("Settings saved");
            // The message comes from the resources and is the same on every save.
            Message = Properties.Resources.SettingsView_Saved;
        }
    }
}
