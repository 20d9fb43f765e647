using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Services.DriveByMissedAlert;
using Newtonsoft.Json;
using Xamarin.Forms.Maps;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    /// <summary>
    /// The app's settings, kept in the platform's settings store (ISecureSettings) under the device
    /// wide "SYSTEM" name, one key per property. Every change is written at once and raises
    /// PropertyChanged. The server addresses are empty until the user sets them.
    /// </summary>
    public class AppSettings : IAppSettings
    {
        #region Privates
        /// <summary>
        /// The settings store's name for values that belong to the device rather than to one user.
        /// </summary>
        private const string SystemUserName = "SYSTEM";

        private readonly ISecureSettings m_SecureSettings;
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        public AppSettings(ISecureSettings secureSettings)
        {
            m_SecureSettings = secureSettings ?? throw new ArgumentNullException(nameof(secureSettings));
        }

        #region Device and user
        public string DeviceId { get => GetValue(string.Empty); set => SetValue(value); }

        public string UserName { get => GetValue<string>(null); set => SetValue(value, nameof(UserName), nameof(ShortUserName)); }

        /// <summary>
        /// The user name without its domain ("DOMAIN\user" and "user@domain" both give "user").
        /// </summary>
        public string ShortUserName
        {
            get
            {
                var userName = UserName;
                if (string.IsNullOrEmpty(userName))
                {
                    return userName;
                }
                var slash = userName.LastIndexOf('\\');
                if (slash >= 0)
                {
                    userName = userName.Substring(slash + 1);
                }
                var at = userName.IndexOf('@');
                return at > 0 ? userName.Substring(0, at) : userName;
            }
        }

        public string DefaultDomain { get => GetValue<string>(null); set => SetValue(value); }

        public string TokenKey { get => GetValue<string>(null); set => SetValue(value); }

        public string IdentifierInstanceId { get => GetValue<string>(null); set => SetValue(value); }

        public bool AutoLogon { get => GetValue(false); set => SetValue(value); }

        public bool IsInitialLoad { get => GetValue(true); set => SetValue(value); }

        public bool HasShownSettingsPage { get => GetValue(false); set => SetValue(value); }

        public bool FSUPinCheckRequired { get => GetValue(false); set => SetValue(value); }
        #endregion

        #region Server
        /// <summary>
        /// The server's address as the user typed it; empty until set.
        /// </summary>
        public string ServicesUrlString
        {
            get => GetValue(string.Empty);
            set => SetValue(value, nameof(ServicesUrlString), nameof(ServicesUrl), nameof(RemotePort), nameof(WebSocketUrlString));
        }

        /// <summary>
        /// ServicesUrlString as an absolute address, or null while it is empty or not an address.
        /// </summary>
        public Uri ServicesUrl
        {
            get
            {
                return Uri.TryCreate(ServicesUrlString, UriKind.Absolute, out var uri) ? uri : null;
            }
        }

        /// <summary>
        /// The port of ServicesUrl (0 while no server is set).
        /// </summary>
        public int RemotePort
        {
            get { return ServicesUrl?.Port ?? 0; }
        }

        /// <summary>
        /// ServicesUrl with the web-socket scheme (ws for http, wss for https); empty while no server
        /// is set.
        /// </summary>
        public string WebSocketUrlString
        {
            get
            {
                var servicesUrl = ServicesUrl;
                if (servicesUrl == null)
                {
                    return string.Empty;
                }
                var builder = new UriBuilder(servicesUrl)
                {
                    Scheme = servicesUrl.Scheme == Uri.UriSchemeHttps ? "wss" : "ws",
                    Port = servicesUrl.Port
                };
                return builder.Uri.ToString();
            }
        }

        /// <summary>
        /// The sign-in service's address as the user typed it; empty until set.
        /// </summary>
        public string IdentityServerUrlString { get => GetValue(string.Empty); set => SetValue(value); }

        public List<Uri> CookieUris { get => GetValue(new List<Uri>()); set => SetValue(value); }

        public int SignInTimeoutSeconds { get => GetValue(0); set => SetValue(value); }

        public int SyncDataTimerSeconds { get => GetValue(0); set => SetValue(value); }

        public int HeartbeatTimerSeconds { get => GetValue(0); set => SetValue(value); }

        public int SyncDataTimeoutSeconds { get => GetValue(0); set => SetValue(value); }

        public long LastSyncTimeTicks { get => GetValue(0L); set => SetValue(value); }

        public string LastSyncType { get => GetValue<string>(null); set => SetValue(value); }

        public long LastNotificationSentTimeTicks { get => GetValue(0L); set => SetValue(value); }

        public Dictionary<string, DateTime> SystemMessagesLastShown { get => GetValue(new Dictionary<string, DateTime>()); set => SetValue(value); }

        public bool DownloadDisabled { get => GetValue(false); set => SetValue(value); }
        #endregion

        #region Radio, wand and probe
        public string ChoiceConnectRadioPort { get => GetValue<string>(null); set => SetValue(value); }

        // Empty, not null, until a radio is chosen: DriveByState tests it with StartsWith.
        public string ChoiceConnectRadioName { get => GetValue(string.Empty); set => SetValue(value); }

        public string ChoiceConnectRadioType { get => GetValue<string>(null); set => SetValue(value); }

        public int ImrBatteryLowThreshold { get => GetValue(0); set => SetValue(value); }

        public int RadioBatteryRefreshMilliseconds { get => GetValue(0); set => SetValue(value); }

        public bool BrokenRadioModeEnabled { get => GetValue(false); set => SetValue(value); }

        public bool BrokenWandModeEnabled { get => GetValue(false); set => SetValue(value); }

        public bool WandDialogsEnabled { get => GetValue(false); set => SetValue(value); }

        public bool BrokenOpticalProbeModeEnabled { get => GetValue(false); set => SetValue(value); }

        public string VersaProbeDisplayName { get => GetValue<string>(null); set => SetValue(value); }

        public string VersaProbeMacAddress { get => GetValue<string>(null); set => SetValue(value); }

        public string OpticalProbeCommunicationsPort { get => GetValue<string>(null); set => SetValue(value); }

        public TimDebugLevels OpticalTIMDebugLevel { get => GetValue(TimDebugLevels.None); set => SetValue(value); }

        public bool SimulatorUsage { get => GetValue(false); set => SetValue(value); }
        #endregion

        #region Views and maps
        /// <summary>
        /// The FileLogger's level (a Common.Logging.LogLevel); Info until set.
        /// </summary>
        public int LoggingLevel { get => GetValue((int)Galrivan.Mobile.Common.Logging.LogLevel.Info); set => SetValue(value); }

        public bool FilterPanelOpen { get => GetValue(false); set => SetValue(value); }

        public bool EndpointToolsFilterPanelOpen { get => GetValue(false); set => SetValue(value); }
        public bool AlertsFilterPanelOpen { get => GetValue(false); set => SetValue(value); }

        public float LastMapViewZoomLevel { get => GetValue(0f); set => SetValue(value); }

        /// <summary>
        /// Stored as its centre and its size in degrees.
        /// </summary>
        public MapSpan LastMapViewMapSpan
        {
            get
            {
                var span = GetValue<double[]>(null);
                return span == null || span.Length != 4 ? null : new MapSpan(new Position(span[0], span[1]), span[2], span[3]);
            }
            set
            {
                SetValue(value == null ? null : new[] { value.Center.Latitude, value.Center.Longitude, value.LatitudeDegrees, value.LongitudeDegrees });
            }
        }

        public MapType LastMapMode { get => GetValue(MapType.Street); set => SetValue(value); }

        public bool FollowGps { get => GetValue(false); set => SetValue(value); }

        public MapOrientation MapOrientation { get => GetValue(MapOrientation.NorthUp); set => SetValue(value); }

        public bool MapLoading { get => GetValue(false); set => SetValue(value); }

        public bool CameraEnabled { get => GetValue(false); set => SetValue(value); }

        public string StartMeterSessionId { get => GetValue<string>(null); set => SetValue(value); }

        public ProcessingDirection SystemProcessingDirection { get => GetValue(ProcessingDirection.FrontToBack); set => SetValue(value); }
        #endregion

        #region Drive-by missed alert
        public bool DriveByMissedAlertEnabled { get => GetValue(false); set => SetValue(value); }

        public MissedAlertRangeUnit DriveByMissedAlertRangeUnit { get => GetValue(MissedAlertRangeUnit.Feet); set => SetValue(value); }

        public double DriveByMissedAlertReadingRadius { get => GetValue(0d); set => SetValue(value); }

        public double DriveByMissedAlertInnerRadius { get => GetValue(0d); set => SetValue(value); }

        public double DriveByMissedAlertOuterRadius { get => GetValue(0d); set => SetValue(value); }

        public bool AlertingMetersListVisible { get => GetValue(false); set => SetValue(value); }
        #endregion

        #region Store
        /// <summary>
        /// The stored value of the calling property, or defaultValue when it was never set.
        /// </summary>
        private T GetValue<T>(T defaultValue, [CallerMemberName] string key = null)
        {
            var stored = m_SecureSettings.GetSetting(SystemUserName, key);
            if (stored == null)
            {
                return defaultValue;
            }
            return JsonConvert.DeserializeObject<T>(stored, new JsonSerializerSettings { Culture = CultureInfo.InvariantCulture });
        }

        /// <summary>
        /// Stores the calling property's value (null removes it) and raises PropertyChanged for it
        /// and for the properties worked out from it.
        /// </summary>
        private void SetValue<T>(T value, [CallerMemberName] string key = null, params string[] dependentProperties)
        {
            if (value == null)
            {
                m_SecureSettings.RemoveSetting(SystemUserName, key);
            }
            else
            {
                m_SecureSettings.AddOrUpdateSetting(SystemUserName, key, JsonConvert.SerializeObject(value));
            }

            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(key));
            foreach (var property in dependentProperties)
            {
                if (property != key)
                {
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
                }
            }
        }
        #endregion
    }
}
