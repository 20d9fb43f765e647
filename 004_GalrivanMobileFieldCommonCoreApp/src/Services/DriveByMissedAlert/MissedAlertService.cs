/*
 * Raises drive-by alerts for meters whose read code is Missed. While drive-by mode and the
 * missed-alert setting are both on, one timer rescans the filtered meter list against the last
 * known position, and another fires a notification whenever any meter is alerting. A meter must
 * first come within the reading radius to become eligible. It then alerts once it is between the
 * inner and outer radii, and it is dropped when it passes the outer radius or is no longer Missed.
 * Eligibility and alert state are kept in two dictionaries keyed by endpoint id, and every change
 * this class makes to the bound AlertingMeters collection is posted to the main thread. Turning
 * either switch off stops both timers and clears all three collections.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Services.Geolocation;
using Xamarin.Forms;
using Timer = System.Timers.Timer;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Services.DriveByMissedAlert
{
    public class MissedAlertService : EntityBase, IMissedAlertService
    {
        #region Private Fields

        private IAppSettings m_appSettings;
        private IDriveByState m_driveByState;
        private ICurrentLocationManager m_currentLocationManager;
        private ICurrentModelManager m_currentModelManager;
        private Position m_currentLocation;
        private Timer alertTimer;
        private Timer serviceFrequencyTimer;
        /// <summary>
        /// Static, so every instance shares it. It keeps overlapping timer ticks, which
        /// System.Timers raises on pool threads, from running StartAlertService at the same time.
        /// </summary>
        private static object lockObject = new object();
        CancellationTokenSource missedAlertCancellationTokenSource;
        private const double angleConversionConstant = 180;
        /// <summary>
        /// Meters per degree of great-circle arc; CalculateDistToMeter multiplies its angle in
        /// degrees by this.
        /// </summary>
        const double degreeToMetersMultiplier = 111192;
        bool m_IsDriveByMissedAlertActive;
        /// <summary>
        /// Endpoints seen inside the reading radius; only these may move into alert state.
        /// </summary>
        Dictionary<uint, MeterSessionInfoProxy> metersAvailableforAlert = new Dictionary<uint, MeterSessionInfoProxy>();
        /// <summary>
        /// Endpoints currently alerting; this keeps a meter from being added to AlertingMeters
        /// again on every scan.
        /// </summary>
        ConcurrentDictionary<uint, MeterSessionInfoProxy> m_MetersInAlertState = new ConcurrentDictionary<uint, MeterSessionInfoProxy>();

        #endregion

        #region Constructor

        public MissedAlertService(IAppSettings appSettings, IDriveByState driveByState, ICurrentLocationManager currentLocationManager,
            ICurrentModelManager currentModelManager)
        {
            m_appSettings = appSettings;
            m_driveByState = driveByState;
            m_currentLocationManager = currentLocationManager;
            m_currentLocation = m_currentLocationManager.LastKnownPosition;
            m_currentModelManager = currentModelManager;
            m_appSettings.PropertyChanged += AlertPropertiesChanged;
            m_driveByState.PropertyChanged += AlertPropertiesChanged;
            // Registers AlertingMeters with Xamarin.Forms so that bindings reach it through
            // ObservableCollectionCallback.
            BindingBase.EnableCollectionSynchronization(AlertingMeters, null, ObservableCollectionCallback);
        }

        private void ObservableCollectionCallback(IEnumerable collection, object context, Action accessMethod, bool writeAccess)
        {
            // Locks on the collection itself, so the binding engine's reads and writes are
            // serialized with each other.
            lock (collection)
            {
                if (accessMethod != null)
                {
                    accessMethod();
                }
            }
        }
        #endregion

        #region IMissedAlertService Properties

        public bool IsDriveByMissedAlertActive
        {
            get { return m_IsDriveByMissedAlertActive; }
            set { m_IsDriveByMissedAlertActive = value; RaisePropertyChanged(nameof(IsDriveByMissedAlertActive)); }
        }

        /// <summary>
        /// Gets and sets the interval, in milliseconds, between alert notifications.
        /// </summary>
        public int AlertFrequency { get; set; } = 10000;

        /// <summary>
        /// Gets and sets the interval, in milliseconds, between meter list updates.
        /// </summary>
        public int MeterListUpdateFrequency { get; set; } = 3000;

        /// <summary>
        /// Gets the app settings.
        /// </summary>
        public IAppSettings Settings
        {
            get { return m_appSettings; }
        }

        /// <summary>
        /// Gets the drive-by state of the app.
        /// </summary>
        public IDriveByState DriveByState
        {
            get { return m_driveByState; }
        }

        /// <summary>
        /// Alert(s) in prior session(s) that was missed, and has yet to registered.
        /// </summary>
        ObservableCollection<MeterSessionInfoProxy> m_alertingMeters = new ObservableCollection<MeterSessionInfoProxy>();

        public ObservableCollection<MeterSessionInfoProxy> AlertingMeters { get => m_alertingMeters;  }
        #endregion

        #region Alert Methods

        private void AlertPropertiesChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only these two properties matter; any other change notification is ignored.
            if ((e.PropertyName == nameof(IDriveByState.IsInDrivebyMode) || e.PropertyName == nameof(IAppSettings.DriveByMissedAlertEnabled)))
            {
                if (m_driveByState.IsInDrivebyMode && m_appSettings.DriveByMissedAlertEnabled)
                {
                    // Guards against creating a second pair of timers when a switch is set again
                    // while the service is already active.
                    if (!IsDriveByMissedAlertActive)
                    {
                        missedAlertCancellationTokenSource = new CancellationTokenSource();
                        // The interval is read once here, so a later change to AlertFrequency or
                        // MeterListUpdateFrequency applies only after the service is stopped and
                        // started again.
                        alertTimer = new Timer(TimeSpan.FromMilliseconds(AlertFrequency).TotalMilliseconds);
                        alertTimer.AutoReset = true;
                        alertTimer.Elapsed += AlertTimer_Elapsed;
                        alertTimer.Enabled = true;
                        IsDriveByMissedAlertActive = true;
                        serviceFrequencyTimer = new Timer(TimeSpan.FromMilliseconds(MeterListUpdateFrequency).TotalMilliseconds);
                        serviceFrequencyTimer.AutoReset = true;
                        serviceFrequencyTimer.Elapsed += ServiceFrequencyTimer_Elapsed;
                        serviceFrequencyTimer.Enabled = true;
                    }
                }
                else
                {
                    // Every case where either switch is off lands here, even when the service was
                    // never started, hence the null-conditional calls.
                    missedAlertCancellationTokenSource?.Cancel();
                    alertTimer?.Stop();
                    alertTimer?.Dispose();
                    serviceFrequencyTimer?.Stop();
                    serviceFrequencyTimer?.Dispose();
                    IsDriveByMissedAlertActive = false;
                    metersAvailableforAlert.Clear();
                    m_MetersInAlertState.Clear();
                    ThreadHelper.RunOnMainThread(() => AlertingMeters.Clear());
                }
            }
        }

        private void ServiceFrequencyTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            lock (lockObject)
            {
                StartAlertService();
            }
        }

        private void AlertTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Notifies once per tick while anything is alerting; with an empty list the tick does
            // nothing.
            if (AlertingMeters.Count > 0)
                NotificationHelper.DriveByMissedAlert();
        }

        public void StartAlertService()
        {
            // Refreshes the cached position that CalculateDistToMeter reads. With no fix yet, the
            // scan is skipped and all state stays as it was.
            m_currentLocation = m_currentLocationManager.LastKnownPosition;

            if (m_currentLocation != null)
            {

                foreach (MeterSessionInfoProxy meter in m_currentModelManager.FilteredMeterSessionInfoProxyList)
                {
                    if (meter.MeterSession.ReadCode == ReadCodeType.Missed)
                    {
                        double distance = CalculateDistToMeter(meter.Longitude, meter.Latitude);
                        meter.DistanceToReader = distance;
                        // The alert check runs before the reading-radius check below, so a meter
                        // that first becomes eligible on this scan can alert no sooner than the
                        // next one. Example with inner 50, outer 200 and reading 30: a meter seen
                        // at 20 m becomes eligible, at 120 m on a later scan it alerts, and at 250
                        // m it is cleared.
                        if (distance > m_appSettings.DriveByMissedAlertInnerRadius && distance < m_appSettings.DriveByMissedAlertOuterRadius &&
                            metersAvailableforAlert.ContainsKey(meter.EndpointId) && !m_MetersInAlertState.ContainsKey(meter.EndpointId))
                        {
                            m_MetersInAlertState.TryAdd(meter.EndpointId, meter);
                            ThreadHelper.RunOnMainThread(() =>
                            {
                                // This duplicate check is needed because the posted action runs
                                // later, on the main thread.
                                if (!AlertingMeters.Any((m) => m == meter))
                                {
                                    AlertingMeters.Add(meter);

                                }
                            });

                        }

                        if (distance < m_appSettings.DriveByMissedAlertReadingRadius)
                        {
                            // Dictionary.Add throws on an existing key, so the old entry is
                            // removed first and replaced with the current proxy.
                            if (metersAvailableforAlert.ContainsKey(meter.EndpointId))
                            {
                                metersAvailableforAlert.Remove(meter.EndpointId);
                            }

                            metersAvailableforAlert.Add(meter.EndpointId, meter);
                        }



                        // An alerting meter is always also eligible, so clearing eligible meters
                        // here also ends any alert.
                        if (distance > m_appSettings.DriveByMissedAlertOuterRadius && metersAvailableforAlert.ContainsKey(meter.EndpointId))
                        {
                            metersAvailableforAlert.Remove(meter.EndpointId);
                            m_MetersInAlertState.TryRemove(meter.EndpointId, out MeterSessionInfoProxy _);
                            ThreadHelper.RunOnMainThread(() => AlertingMeters.Remove(meter));
                        }
                    }
                    else if (metersAvailableforAlert.ContainsKey(meter.EndpointId))
                    {
                        metersAvailableforAlert.Remove(meter.EndpointId);
                        m_MetersInAlertState.TryRemove(meter.EndpointId, out MeterSessionInfoProxy _);
                        ThreadHelper.RunOnMainThread(() => AlertingMeters.Remove(meter));
                    }
                }
            }
        }

        private double CalculateDistToMeter(double longitude, double latitude)
        {
            // Uses the spherical law of cosines. The central angle comes back in radians, is
            // turned into degrees, then into meters. Example: a meter 0.001° due north of the
            // reader gives 0.001° of arc, about 111.2 m.
            double delta = m_currentLocation.Longitude - longitude;
            return (RadiansToDegrees(Math.Acos((Math.Sin(DegreesToRadians(m_currentLocation.Latitude)) *
                Math.Sin(DegreesToRadians(latitude))) + (Math.Cos(DegreesToRadians(m_currentLocation.Latitude)) *
                Math.Cos(DegreesToRadians(latitude)) * Math.Cos(DegreesToRadians(delta))))) * degreeToMetersMultiplier);
        }

        private static double DegreesToRadians(double deg)
        {
            // Example: 180° gives π.
            return (deg * Math.PI) / angleConversionConstant;
        }

        private static double RadiansToDegrees(double rad)
        {
            return (rad) / Math.PI * angleConversionConstant;
        }

        /// <summary>
        /// Removes a meter from being tracked by alert
        /// </summary>
        /// <param name="meter"></param>
        public void RemoveMeterFromAlertList(MeterSessionInfoProxy meter)
        {
            // Remove and TryRemove do nothing for an absent id. If the meter is still Missed, it
            // can alert again only after it re-enters the reading radius.
            metersAvailableforAlert.Remove(meter.EndpointId);
            m_MetersInAlertState.TryRemove(meter.EndpointId, out MeterSessionInfoProxy _);

            ThreadHelper.RunOnMainThread(() => AlertingMeters.Remove(meter));
        }

        #endregion
    }
}
