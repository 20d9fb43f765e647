/*
 * Keeps the meter sessions to read, grouped by endpoint key, and takes one radio through starting,
 * reading and stopping. StartAsync checks the licences, stops any running read, resets the flags
 * and read sessions, connects and starts the radio, then may arm a timer that stops the read after
 * ReadCycleLengthInMilliseconds. The radio's events drive the rest: ReadStarted sets Started; each
 * endpoint read sends that endpoint's queued requests and saves the read to its sessions; each
 * response is saved to the session recorded for its request id. ReadStopped or a disconnect ends
 * the read through RadioStopped, which reports the sessions read. In this class the collections
 * shared with those handlers are only touched under m_Lock.
 */
using GalaSoft.MvvmLight.Ioc;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Field.Common.Core.Logging;
using Galrivan.Mobile.Field.Common.CoreApplication.Auth;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Radio;
using Galrivan.Mobile.Radio.Communication.SRead;
using Galrivan.Mobile.Radio.Communication.SRead.Endpoints;
using Galrivan.Mobile.Radio.SRead;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    /// <summary>
    /// The app's side of the ChoiceConnect radio: starts and stops reading for a mode, keeps the
    /// meter sessions to read by endpoint (EndpointList), sends their advanced AMR requests as
    /// two-way commands when their endpoint is heard, saves each read and response to its sessions
    /// and raises the app's events. Drive-by (continuous) reading needs the drive-by licence, active
    /// reads and two-way requests the drive-by plus licence.
    /// </summary>
    public class RadioManager : EntityBase, IRadioManager
    {
        private readonly IRadioRegistrar m_RadioRegistrar;
        private readonly IAppSettings m_AppSettings;
        private readonly IRepository m_Repository;
        private readonly ILicenseCheck m_LicenseCheck;
        private readonly IAuthTokenHelper m_AuthTokenHelper;
        private readonly IServerCommunicationController m_ServerCommunicationController;
        private readonly ICurrentLocationManager m_CurrentLocationManager;
        /// <summary>
        /// Guards m_PendingRequests, m_SentRequests, m_ReadSessions, m_RadioReads, EndpointList and
        /// m_SendTwoWay. Events are raised and repository and helper calls are made outside it.
        /// </summary>
        private readonly object m_Lock = new object();

        // Advanced AMR requests not yet sent, by endpoint key, and those sent, by request id.
        private readonly Dictionary<ulong, List<MeterSessionAdvancedAMR>> m_PendingRequests = new Dictionary<ulong, List<MeterSessionAdvancedAMR>>();
        /// <summary>
        /// Filled when a request is queued in ProcessMSIFromBuffer rather than when it is sent, and
        /// emptied one entry at a time as responses arrive. A response whose tag is not here is not
        /// saved.
        /// </summary>
        private readonly Dictionary<string, MeterSessionInfoProxy> m_SentRequests = new Dictionary<string, MeterSessionInfoProxy>();
        /// <summary>
        /// Sessions saved a read in the current cycle; cleared at each start. A session is added
        /// again each time its endpoint is heard, so it can appear more than once.
        /// </summary>
        private readonly List<MeterSessionInfoProxy> m_ReadSessions = new List<MeterSessionInfoProxy>();
        /// <summary>
        /// Holds at most one read per endpoint key, the latest one heard.
        /// </summary>
        private readonly List<RadioRead> m_RadioReads = new List<RadioRead>();
        /// <summary>
        /// Kept here so that a radio set later through InitializeRadio is loaded with the same
        /// exclusions.
        /// </summary>
        private HashSet<ulong> m_BupDupElimExclusions = new HashSet<ulong>();
        /// <summary>
        /// The timer of the current cycle. Every stop and start cancels it, so an old timer cannot
        /// stop a later read.
        /// </summary>
        private CancellationTokenSource m_ReadCycle;
        /// <summary>
        /// True only when the start asked for two-way and the active-read licence flag was set.
        /// While it is false, queued requests stay queued for a later cycle.
        /// </summary>
        private bool m_SendTwoWay;

        private RadioState m_State = RadioState.Stopped;
        private RadioCommandMode m_Mode = RadioCommandMode.Undefined;

        /// <summary>
        /// Only stores the services. No radio exists until InitializeRadio or the first start
        /// builds one.
        /// </summary>
        public RadioManager(IRadioRegistrar radioRegistrar, IAppSettings appSettings, IRepository repository,
            ILicenseCheck licenseCheck, ICurrentLocationManager currentLocationManager, IAuthTokenHelper authTokenHelper,
            IServerCommunicationController serverCommunicationController)
        {
            m_RadioRegistrar = radioRegistrar;
            m_AppSettings = appSettings;
            m_Repository = repository;
            m_LicenseCheck = licenseCheck;
            m_AuthTokenHelper = authTokenHelper;
            m_ServerCommunicationController = serverCommunicationController;
            m_CurrentLocationManager = currentLocationManager;
        }

        /// <summary>
        /// Raised for every read heard; its flag is true only when at least one session matched the
        /// endpoint.
        /// </summary>
        public event EventHandler<SaveEndpointReadResult> EndpointRead;
        public event EventHandler<RadioRead> RadioReadReceived;
        public event EventHandler<RadioState> RadioStateChanged;
        public event EventHandler<RadioCommandMode> RadioModeChanged;
        /// <summary>
        /// Carries a copy of the sessions read in the cycle that ended.
        /// </summary>
        public event EventHandler<List<MeterSessionInfoProxy>> RadioReadStopped;

        public IChoiceConnectRadio ChoiceConnectRadio { get; private set; }

        /// <summary>
        /// Zero or less means reads never stop on a timer.
        /// </summary>
        public int ReadCycleLengthInMilliseconds { get; set; }

        public RadioType RadioTypeStarted { get; private set; }

        /// <summary>
        /// Sessions are added here but never removed by this class; the same lists survive across
        /// cycles.
        /// </summary>
        public Dictionary<ulong, List<MeterSessionInfoProxy>> EndpointList { get; } = new Dictionary<ulong, List<MeterSessionInfoProxy>>();

        public List<RadioRead> RadioReads
        {
            get
            {
                lock (m_Lock)
                {
                    // A copy is returned, so callers can enumerate it while new reads arrive.
                    return m_RadioReads.ToList();
                }
            }
        }

        public bool TargetedReadFound { get; private set; }

        public bool ReadUserCanceled { get; private set; }

        public bool RadioDisconnectedDuringRead { get; private set; }

        public bool CancelRadioRequested { get; set; }

        public bool WakeupTransmitterError { get; set; }

        public RadioState State
        {
            get => m_State;
            // The derived Is… properties depend on State, so they are raised only when Set reports
            // an actual change. Assigning the same state twice raises nothing.
            private set
            {
                if (Set(ref m_State, value))
                {
                    RaisePropertyChanged(nameof(IsInRunningState));
                    RaisePropertyChanged(nameof(IsInReadContinuousMode));
                    RaisePropertyChanged(nameof(IsInTargetedReadMode));
                    RaisePropertyChanged(nameof(IsInReadEndpointsMode));
                    RadioStateChanged?.Invoke(this, value);
                }
            }
        }

        public RadioCommandMode Mode
        {
            get => m_Mode;
            private set
            {
                if (Set(ref m_Mode, value))
                {
                    RaisePropertyChanged(nameof(IsInReadContinuousMode));
                    RaisePropertyChanged(nameof(IsInTargetedReadMode));
                    RaisePropertyChanged(nameof(IsInReadEndpointsMode));
                    RadioModeChanged?.Invoke(this, value);
                }
            }
        }

        public bool IsInReadContinuousMode => IsInRunningState && Mode == RadioCommandMode.Continuous;

        public bool IsInTargetedReadMode => IsInRunningState && Mode == RadioCommandMode.TargetedRead;

        /// <summary>
        /// Starting counts as running, so starting again during start-up stops the first read
        /// before reconfiguring.
        /// </summary>
        public bool IsInRunningState => State == RadioState.Started || State == RadioState.Starting;

        public bool IsInReadEndpointsMode => IsInRunningState && (Mode == RadioCommandMode.ReadEndpoints || Mode == RadioCommandMode.ActiveReadEndpoints);

        public HashSet<ulong> BupDupElimExclusions
        {
            // Setter only. Null becomes an empty set, and a radio already present is reloaded at
            // once.
            set
            {
                m_BupDupElimExclusions = value ?? new HashSet<ulong>();
                ChoiceConnectRadio?.LoadBupDupEliminationExclusions(m_BupDupElimExclusions);
            }
        }

        /// <summary>
        /// Takes the radio the app reads with and listens to its reads, two-way responses and
        /// connection; the radio made before is let go.
        /// </summary>
        public void InitializeRadio(IChoiceConnectRadio radio)
        {
            // Unhooks the previous radio, so its events no longer reach these handlers after it is
            // replaced.
            if (ChoiceConnectRadio != null)
            {
                ChoiceConnectRadio.EndpointRead -= Radio_EndpointRead;
                ChoiceConnectRadio.TwoWayResponseReceived -= Radio_TwoWayResponseReceived;
                ChoiceConnectRadio.ReadStarted -= Radio_ReadStarted;
                ChoiceConnectRadio.ReadStopped -= Radio_ReadStopped;
                ChoiceConnectRadio.Disconnected -= Radio_Disconnected;
            }
            ChoiceConnectRadio = radio;
            radio.EndpointRead += Radio_EndpointRead;
            radio.TwoWayResponseReceived += Radio_TwoWayResponseReceived;
            radio.ReadStarted += Radio_ReadStarted;
            radio.ReadStopped += Radio_ReadStopped;
            radio.Disconnected += Radio_Disconnected;
            radio.LoadBupDupEliminationExclusions(m_BupDupElimExclusions);
        }

        /// <summary>
        /// Starts reading in the mode: connects the radio first when it is not connected (making it
        /// from the radio settings when none was given). False when the licence does not allow the
        /// mode or the radio does not start.
        /// </summary>
        public Task<bool> ExecuteAsync(RadioCommandMode mode)
        {
            return StartAsync(mode, true);
        }

        /// <summary>
        /// Restarts in the current Mode with two-way off, so no queued request is sent and the
        /// two-way part of the licence check is skipped. The boolean result is dropped.
        /// </summary>
        public Task StartRadioWithoutWakeupTone()
        {
            return StartAsync(Mode, false);
        }

        /// <summary>
        /// Worked case for the checks below. Continuous with DriveByCheck true first awaits
        /// ExpirationCheck; if DriveByCheck is false afterwards, the method returns false.
        /// ReadEndpoints with sendTwoWay true and no active-read licence still starts, but
        /// m_SendTwoWay ends up false.
        /// </summary>
        private async Task<bool> StartAsync(RadioCommandMode mode, bool sendTwoWay)
        {
            // A licence about to be used is checked for expiry first; the flags then follow what
            // the server gives.
            if ((mode == RadioCommandMode.Continuous && m_LicenseCheck.DriveByCheck)
                || ((mode == RadioCommandMode.ActiveReadEndpoints || sendTwoWay) && m_LicenseCheck.ActiveReadCheck))
            {
                await m_LicenseCheck.ExpirationCheck(m_AuthTokenHelper, m_ServerCommunicationController);
            }
            if ((mode == RadioCommandMode.Continuous && !m_LicenseCheck.DriveByCheck) ||
                (mode == RadioCommandMode.ActiveReadEndpoints && !m_LicenseCheck.ActiveReadCheck))
            {
                Logger.Default?.Warn(string.Format("RadioManager: {0} is not licensed", mode));
                return false;
            }

            // The previous read is stopped before Mode and State change, so the new mode is not
            // reported while the old read is still running.
            if (IsInRunningState)
            {
                await StopReadAsync();
            }

            Mode = mode;
            State = RadioState.Starting;
            CancelRadioRequested = false;
            ReadUserCanceled = false;
            TargetedReadFound = false;
            RadioDisconnectedDuringRead = false;
            lock (m_Lock)
            {
                m_ReadSessions.Clear();
                // Set under the lock because Radio_EndpointRead reads it from the radio's events.
                m_SendTwoWay = sendTwoWay && m_LicenseCheck.ActiveReadCheck;
            }

            try
            {
                // The radio is built lazily from the configured name and port on the first start.
                if (ChoiceConnectRadio == null)
                {
                    InitializeRadio(m_RadioRegistrar.RegisterRadio(
                        m_RadioRegistrar.BuildRadioSettings(m_AppSettings.ChoiceConnectRadioName, m_AppSettings.ChoiceConnectRadioPort)));
                }
                // Any failure in this block returns false and leaves State Stopped, including a
                // radio that is not a concrete ChoiceConnectRadio or a failed connect.
                var radio = (ChoiceConnectRadio)ChoiceConnectRadio;
                if (radio.RadioStatistics.ConnectionState != ConnectionState.Connected)
                {
                    await radio.Connect();
                }
                radio.ClearTwoWayCmdList();
                // State stays Starting here; it becomes Started only when the radio raises
                // ReadStarted.
                await radio.StartRead();
            }
            catch (Exception ex)
            {
                Logger.Default?.Error(ex);
                State = RadioState.Stopped;
                return false;
            }

            // The timer is armed only after the radio started without error.
            StartReadCycle(mode);
            return true;
        }

        /// <summary>
        /// Targeted reads, read-ahead and endpoint reads last one read cycle; read-any and
        /// continuous reading last until cancelled.
        /// </summary>
        private void StartReadCycle(RadioCommandMode mode)
        {
            // The earlier timer is cancelled even for modes that get no new timer.
            m_ReadCycle?.Cancel();
            if (ReadCycleLengthInMilliseconds <= 0 || mode == RadioCommandMode.ReadAny || mode == RadioCommandMode.Continuous)
            {
                return;
            }
            // The continuation checks its own captured source. With 5000 ms and a cancel at 3000
            // ms, the delay ends cancelled and no stop happens.
            var cycle = m_ReadCycle = new CancellationTokenSource();
            Task.Delay(ReadCycleLengthInMilliseconds, cycle.Token).ContinueWith(async t =>
            {
                if (!t.IsCanceled)
                {
                    await StopReadAsync();
                }
            });
        }

        public async Task RequestCancelAsync()
        {
            // Both flags are set before stopping, so RadioReadStopped listeners can tell that the
            // user ended the read.
            CancelRadioRequested = true;
            ReadUserCanceled = true;
            await StopReadAsync();
        }

        /// <summary>
        /// Marks the state Stopped without stopping the radio or raising RadioReadStopped. A later
        /// ReadStopped then returns early in RadioStopped.
        /// </summary>
        public void RadioStateStop()
        {
            m_ReadCycle?.Cancel();
            State = RadioState.Stopped;
        }

        private async Task StopReadAsync()
        {
            // Cancels the timer even when nothing is running, so a pending cycle stop cannot fire
            // later.
            m_ReadCycle?.Cancel();
            if (!IsInRunningState)
            {
                return;
            }
            // Stopping lasts until the radio raises ReadStopped. Only a failed StopRead finishes
            // the stop here.
            State = RadioState.Stopping;
            try
            {
                await ((ChoiceConnectRadio)ChoiceConnectRadio).StopRead();
            }
            catch (Exception ex)
            {
                Logger.Default?.Error(ex);
                RadioStopped();
            }
        }

        private void RadioStopped()
        {
            // Stops a second report, for example a disconnect followed by ReadStopped for the same
            // read.
            if (State == RadioState.Stopped)
            {
                return;
            }
            m_ReadCycle?.Cancel();
            State = RadioState.Stopped;
            List<MeterSessionInfoProxy> readSessions;
            lock (m_Lock)
            {
                // Copied under the lock, so the event's list does not change while listeners use
                // it.
                readSessions = m_ReadSessions.ToList();
            }
            RadioReadStopped?.Invoke(this, readSessions);
        }

        /// <summary>
        /// Puts the session in EndpointList under its endpoint, with its advanced AMR requests that
        /// are not processed yet; they go to the radio when the endpoint is heard. False when the
        /// session has no endpoint.
        /// </summary>
        public bool ProcessMSIFromBuffer(MeterSessionInfoProxy msi, RadioCommandMode Mode = RadioCommandMode.Undefined)
        {
            // An EndpointId of 0 means the session cannot be matched to any read.
            if (msi.EndpointId == 0)
            {
                return false;
            }
            // The key joins the id with the market type, so the same id under gas and under water
            // gives two separate entries.
            ulong key = WalkByRead.GetEndpointKey(msi.EndpointId, ToMarketType(msi.MeterCategory));
            // Only requests still without a response are queued. The repository is queried outside
            // the lock.
            var requests = m_Repository.GetMeterSessionAdvancedAMRByMeterSessionId(msi.MeterSessionId)
                .Where(x => x.ResponseCommandType == AdvancedAMRCommandIdType.NoResponse).ToList();
            lock (m_Lock)
            {
                List<MeterSessionInfoProxy> sessions;
                if (!EndpointList.TryGetValue(key, out sessions))
                {
                    EndpointList[key] = sessions = new List<MeterSessionInfoProxy>();
                }
                // Sessions are deduplicated by Id, so buffering the same session twice lists it
                // once.
                if (!sessions.Any(x => x.Id == msi.Id))
                {
                    sessions.Add(msi);
                }
                if (requests.Count > 0)
                {
                    List<MeterSessionAdvancedAMR> pending;
                    if (!m_PendingRequests.TryGetValue(key, out pending))
                    {
                        m_PendingRequests[key] = pending = new List<MeterSessionAdvancedAMR>();
                    }
                    // Requests are deduplicated by Id against those already queued for this key.
                    foreach (var request in requests.Where(r => !pending.Any(p => p.Id == r.Id)))
                    {
                        pending.Add(request);
                        m_SentRequests[request.Id] = msi;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Must give the same market type that the radio reports for the endpoint, or the keys
        /// built here and in Radio_EndpointRead will not meet. For example, TOU becomes Electric.
        /// </summary>
        private static MarketType ToMarketType(MeterCategoryType meterCategory)
        {
            switch (meterCategory)
            {
                case MeterCategoryType.Electric:
                case MeterCategoryType.TOU:
                    return MarketType.Electric;
                case MeterCategoryType.Gas:
                case MeterCategoryType.GasTR:
                    return MarketType.Gas;
                case MeterCategoryType.Water:
                case MeterCategoryType.Irrigation:
                    return MarketType.Water;
                default:
                    return MarketType.Unknown;
            }
        }

        /// <summary>
        /// The radio's two-way request for an advanced AMR request, addressed to the endpoint as
        /// heard; null for the request types the radio has no command for.
        /// </summary>
        private static TwoWayCmdListRec BuildRequest(MeterSessionAdvancedAMR aamr, ChoiceConnectEndpoint endpoint)
        {
            // The id and type come from the read as heard, not from the session. aamr.Id is passed
            // last, and Radio_TwoWayResponseReceived later reads it back as the request tag. The
            // 24-hour and 40-day cases throw when RequestedDateTimeUTC is null; the caller logs
            // that and goes on.
            uint id = endpoint.EndpointId;
            EndpointType type = endpoint.EndpointType;
            byte seq = aamr.SequenceNumber;
            bool setTime = aamr.ResetEndpointDateTimeFlag;
            switch (aamr.RequestType)
            {
                case AdvancedAMRRequestTypes.MIMO:
                    return new MimoRequest(id, type, seq, aamr.RequestedDateTimeUTC, setTime, aamr.Id);
                case AdvancedAMRRequestTypes.TwentyFourHourlyReads:
                    return new TwentyFourHourlyRequest(id, type, seq, aamr.RequestedDateTimeUTC.Value, setTime, aamr.Id);
                case AdvancedAMRRequestTypes.FortyDaysSpecifiedTime:
                    return new FortyDailyRequest(id, type, seq, aamr.RequestedDateTimeUTC.Value, setTime, aamr.Id);
                case AdvancedAMRRequestTypes.FullTableRead:
                    return new TableReadRequest(id, type, seq, setTime, aamr.Id);
                case AdvancedAMRRequestTypes.EventLog:
                    return new EventLogRequest(id, type, seq, setTime, aamr.Id);
                case AdvancedAMRRequestTypes.LeakSensor:
                    return new TwentyDayLeakSensorRequest(id, type, seq, setTime, aamr.Id);
                case AdvancedAMRRequestTypes.TimeSync:
                    return new TimeSyncRequest(id, type, seq, setTime, aamr.Id);
                default:
                    return null;
            }
        }

        public bool IsBeaconMessage(ChoiceConnectEndpoint endpointRead)
        {
            // Only reads that carry consumption can be beacons; any other read gives false.
            var read = endpointRead as ISupportConsumption;
            return read != null && read.Reading.PacketType.Is500SBeacon();
        }

        private void Radio_ReadStarted(object sender, EventArgs<RadioType> e)
        {
            // This handler is the only place State becomes Started.
            RadioTypeStarted = e.Data;
            State = RadioState.Started;
        }

        private void Radio_ReadStopped(object sender, EventArgs e)
        {
            RadioStopped();
        }

        private void Radio_Disconnected(object sender, EventArgs e)
        {
            // A disconnect outside a read changes nothing; during a read it ends the read and sets
            // the flag.
            if (IsInRunningState)
            {
                RadioDisconnectedDuringRead = true;
                RadioStopped();
            }
        }

        /// <summary>
        /// A read from the radio: its endpoint's pending requests go to the radio, and the read is
        /// saved to the endpoint's sessions.
        /// </summary>
        private void Radio_EndpointRead(object sender, HandledEventArgs<ChoiceConnectEndpoint> e)
        {
            var endpoint = e.Data;
            var radioRead = new RadioRead(endpoint);
            // The key uses the market type the endpoint reports, the same way ProcessMSIFromBuffer
            // keys its sessions.
            ulong key = WalkByRead.GetEndpointKey(endpoint.EndpointId, endpoint.MarketType);
            lock (m_Lock)
            {
                // The pages opened later (radio reads) list what was heard before.
                m_RadioReads.RemoveAll(read => WalkByRead.GetEndpointKey(read.Endpoint.EndpointId, read.Endpoint.MarketType) == key);
                m_RadioReads.Add(radioRead);
            }
            // Raised outside the lock, for every read, whether or not a session matches.
            RadioReadReceived?.Invoke(this, radioRead);
            List<MeterSessionInfoProxy> sessions;
            List<MeterSessionAdvancedAMR> pending = null;
            lock (m_Lock)
            {
                EndpointList.TryGetValue(key, out sessions);
                // The sessions are copied so the save loop below runs without holding the lock.
                sessions = sessions?.ToList();
                if (m_SendTwoWay && m_PendingRequests.TryGetValue(key, out pending))
                {
                    // Removing the list under the lock means each queued request is handed to the
                    // radio once, at the first read of its endpoint.
                    m_PendingRequests.Remove(key);
                }
            }

            foreach (var aamr in pending ?? new List<MeterSessionAdvancedAMR>())
            {
                // Each request has its own try, so one that fails to build or add neither stops
                // the others nor the save below.
                try
                {
                    var request = BuildRequest(aamr, endpoint);
                    if (request != null)
                    {
                        ChoiceConnectRadio.Add(request);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Default?.Error(ex);
                }
            }

            bool updated = false;
            if (sessions != null && sessions.Count > 0)
            {
                // A null position saves the read with null latitude and longitude.
                var position = m_CurrentLocationManager.LastKnownPosition;
                var meterSessionHelper = SimpleIoc.Default.GetInstance<IMeterSessionHelper>();
                bool isBeacon = IsBeaconMessage(endpoint);
                foreach (var msi in sessions)
                {
                    // Saved with the current Mode and always as successful, once for each session
                    // under the endpoint.
                    meterSessionHelper.SaveRadioRead(endpoint, RFReadStatus.ReadSuccessful, Mode, position?.Latitude, position?.Longitude, isBeacon, msi.MeterSession);
                    // The meter lists show the session as read.
                    SimpleIoc.Default.GetInstance<ICurrentModelManager>().UpdateMeterInformation(msi.Meter, msi.MeterSession);
                    lock (m_Lock)
                    {
                        // Added on every hearing, so an endpoint heard three times adds its
                        // sessions three times.
                        m_ReadSessions.Add(msi);
                    }
                }
                updated = true;
                // Set only in targeted mode, and only when the endpoint had at least one session.
                if (Mode == RadioCommandMode.TargetedRead)
                {
                    TargetedReadFound = true;
                }
            }
            // The flag is false when no session was listed under the endpoint.
            EndpointRead?.Invoke(this, new SaveEndpointReadResult(endpoint, updated));
        }

        /// <summary>
        /// A two-way response: saved to the session whose advanced AMR request it answers.
        /// </summary>
        private void Radio_TwoWayResponseReceived(object sender, TwoWayResponseReceivedEventArgs e)
        {
            // Raised for every response, even one whose request is not known here. Responses are
            // not kept in RadioReads.
            RadioReadReceived?.Invoke(this, new RadioRead(e.Endpoint, e.TwoWayResponse));
            // The tag holds the aamr.Id set in BuildRequest; a missing or non-string tag leaves
            // aamrId null.
            string aamrId = e.TwoWayResponse.Request?.Tag as string;
            MeterSessionInfoProxy msi;
            lock (m_Lock)
            {
                if (aamrId == null || !m_SentRequests.TryGetValue(aamrId, out msi))
                {
                    return;
                }
                // Removed before saving, so a second response with the same tag is ignored.
                m_SentRequests.Remove(aamrId);
            }
            SimpleIoc.Default.GetInstance<IMeterSessionHelper>()
                .SaveTwoWayResponse(aamrId, e.TwoWayResponse, msi.MeterSession, out _, out _);
        }

        public bool IsValidFrequency(double frequency)
        {
            // The MC3 takes a wake-up carrier from 951 to 962 MHz in steps of 6.25 kHz.
            return frequency >= 951000000d && frequency <= 962000000d && frequency % 6250d == 0;
        }

        /// <summary>
        /// The first carrier frequency of the sessions to read that the radio would not take; the
        /// sessions with no carrier (0) are not woken. Read-any and continuous reading wake none.
        /// </summary>
        public double? IsInvalidFrequency(RadioCommandMode mode)
        {
            // These modes wake no sessions, so no carrier is checked.
            if (mode == RadioCommandMode.ReadAny || mode == RadioCommandMode.Continuous)
            {
                return null;
            }
            lock (m_Lock)
            {
                // The first failing carrier in dictionary order is returned; null means every set
                // carrier is accepted.
                var invalid = EndpointList.Values.SelectMany(x => x)
                    .Where(x => x.CarrierFrequency != 0 && !IsValidFrequency(x.CarrierFrequency))
                    .Select(x => (double?)x.CarrierFrequency).FirstOrDefault();
                return invalid;
            }
        }
    }
}
