using System;
using System.Collections.Generic;
using System.ComponentModel;
using GalaSoft.MvvmLight.Messaging;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Field.Common.Core.Logging;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using Galrivan.Mobile.Field.Common.CoreApplication.Events;
using Galrivan.Mobile.Radio.SRead;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Galrivan.Mobile.Field.Common.CoreApplication.Services.Optical;
using Galrivan.Mobile.Field.Common.CoreApplication.Services.DriveByMissedAlert;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Interfaces
{
    /// <summary>
    /// Settings raise PropertyChanged, so views can bind to these values directly.
    /// </summary>
    public interface IAppSettings : INotifyPropertyChanged
    {
        string DeviceId { get; set; }

        string ChoiceConnectRadioPort { get; set; }

        string ChoiceConnectRadioName { get; set; }

        string ChoiceConnectRadioType { get; set; }

        List<Uri> CookieUris { get; set; }

        string ShortUserName { get; }

        /// <summary>
        /// AppDataController reads this at startup and on refresh to tell whether the signed-in
        /// user has changed.
        /// </summary>
        string UserName { get; set; }

        int ImrBatteryLowThreshold { get; set; }

        int RadioBatteryRefreshMilliseconds { get; set; }

        int SignInTimeoutSeconds { get; set; }

        int SyncDataTimerSeconds { get; set; }

        int HeartbeatTimerSeconds { get; set; }

        int SyncDataTimeoutSeconds { get; set; }

        /// <summary>
        /// Gets the remote port.
        /// </summary>
        int RemotePort { get; }

        /// <summary>
        /// ServicesUrl is built from this string.
        /// </summary>
        string ServicesUrlString { get; set; }

        /// <summary>
        /// Gets the services URL.
        /// </summary>
        Uri ServicesUrl { get; }

        /// <summary>
        /// The sign-in (OIDC) service's address, the authority the log-on asks; empty until set.
        /// </summary>
        string IdentityServerUrlString { get; set; }

        /// <summary>
        /// Gets or sets the Default Domain.
        /// </summary>
        string DefaultDomain { get; set; }

        /// <summary>
        /// Gets or sets the Last Sync Time Ticks.
        /// </summary>
        long LastSyncTimeTicks { get; set; }
        /// <summary>
        /// Stored next to LastSyncTimeTicks to describe the most recent sync.
        /// </summary>
        string LastSyncType { get; set; }

        long LastNotificationSentTimeTicks { get; set; }

        Dictionary<string, DateTime> SystemMessagesLastShown { get; set; }

        /// <summary>
        /// Gets or sets the default logging level.
        /// </summary>
        int LoggingLevel { get; set; }

        /// <summary>
        /// Gets or sets the filter panel open value.
        /// </summary>
        bool FilterPanelOpen { get; set; }

        /// <summary>
        /// Gets or sets the endpoint tools filter panel open value.
        /// </summary>
        bool EndpointToolsFilterPanelOpen { get; set; }

        bool AlertsFilterPanelOpen { get; set; }

        /// <summary>
        /// Gets or sets the last MapView zoom level.
        /// </summary>
        float LastMapViewZoomLevel { get; set; }

        /// <summary>
        /// Gets or sets the last MapView MapSpan.
        /// </summary>
        MapSpan LastMapViewMapSpan { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether AutoLogon is Enabled.
        /// </summary>
        bool AutoLogon { get; set; }

        /// <summary>
        /// Gets or sets Last MapMode.
        /// </summary>
        MapType LastMapMode { get; set; }

        /// <summary>
        /// Gets or sets FollowGps setting.
        /// </summary>
        bool FollowGps { get; set; }

        /// <summary>
        /// Gets or sets MapOrientation setting.
        /// </summary>
        MapOrientation MapOrientation { get; set; }

        /// <summary>
        /// Gets or sets the Camera Enabled setting.
        /// </summary>
        bool CameraEnabled { get; set; }

        /// <summary>
        /// Gets or sets the Broken Radio Mode setting.
        /// </summary>
        bool BrokenRadioModeEnabled { get; set; }

        /// <summary>
        /// Gets or sets the Broken Wand Mode setting.
        /// </summary>
        bool BrokenWandModeEnabled { get; set; }

        /// <summary>
        /// Gets or sets the Wand Dialogs setting.
        /// </summary>
        bool WandDialogsEnabled { get; set; }

        /// <summary>
        /// Gets or sets the download disabled.
        /// </summary>
        bool DownloadDisabled { get; set; }

        /// <summary>
        /// Gets or sets the start meter session.
        /// </summary>
        string StartMeterSessionId { get; set; }

        /// <summary>
        /// Gets or sets the System Processing Direction.
        /// </summary>
        ProcessingDirection SystemProcessingDirection { get; set; }

        /// <summary>
        /// Gets or sets the Token Key.
        /// </summary>
        string TokenKey { get; set; }

        string WebSocketUrlString { get; }

        string IdentifierInstanceId { get; set; }

        bool IsInitialLoad { get; set; }

        bool HasShownSettingsPage { get; set; }

        string VersaProbeDisplayName { get; set; }

        string VersaProbeMacAddress { get; set; }

        string OpticalProbeCommunicationsPort { get; set; }

        TimDebugLevels OpticalTIMDebugLevel { get; set; }

        /// <summary>
        /// Gets or sets the broken optical probe setting.
        /// </summary>
        bool BrokenOpticalProbeModeEnabled { get; set; }

        /// <summary>
        /// Gets or sets the Drive By Missed Alert setting.
        /// </summary>
        bool DriveByMissedAlertEnabled { get; set; }

        /// <summary>
        /// Gets or sets the Drive By Missed Alert Range unit.
        /// </summary>
        MissedAlertRangeUnit DriveByMissedAlertRangeUnit { get; set; }

        /// <summary>
        /// The radius values are read in the unit given by DriveByMissedAlertRangeUnit.
        /// </summary>
        double DriveByMissedAlertReadingRadius { get; set; }

        double DriveByMissedAlertInnerRadius { get; set; }

        double DriveByMissedAlertOuterRadius { get; set; }

        bool AlertingMetersListVisible { get; set; }

        bool SimulatorUsage { get; set; }

        bool MapLoading { get; set; }


        /// <summary>
        /// Whether an FSU PIN check is required.
        /// </summary>
        bool FSUPinCheckRequired { get; set; }

    }
}
