/*
 * Wraps a PnapiRsp record returned after a check program run on an endpoint and exposes its fields
 * as typed properties. Almost every property reads and writes straight through to the pnapiRsp
 * field, so the wrapper and the record stay in step, and the packet-type property translates
 * between PacketType and ERTPKT on each access. The security state, peripheral record and geo mode
 * info are wrapped on first read and cached in private fields. The security log is rebuilt as a
 * new array on every read. The five EMIMO values are the exception: the constructor copies them
 * out of the record once, and after that they live in public fields of their own.
 */
using Galrivan.Mobile.Pnapi;
using Galrivan.Mobile.Radio.SRead;
using System;
using System.Linq;

namespace Galrivan.Mobile.Radio.Communication.SRead.CheckProgram
{
    /// <summary>
    /// Either constructor leaves pnapiRsp non-null. The parameterless one also leaves the EMIMO
    /// fields null, because only the constructor that takes a response fills them.
    /// </summary>
    public class CheckResponse
    {
        /// <summary>
        /// Caches for the wrapper objects built from pnapiRsp. Once one is set, its getter returns
        /// it without looking at pnapiRsp again. A later direct assignment to
        /// pnapiRsp.SecurityState, PerifRecord or GeoModeInfo is therefore not seen through the
        /// property; only the matching setter refreshes the cache.
        /// </summary>
        private SecurityInfo _securityState = null;
        private PeripheralInfo _peripheralRecord = null;
        private GeoModeRead _geoModeInfo = null;

        /// <summary>
        /// Copies of the EMIMO values taken from pnapiRsp in the constructor. The matching
        /// properties read and write these fields, not pnapiRsp, so setting EmimoTimestamp leaves
        /// pnapiRsp.EmimoTimestamp unchanged. Code that fills pnapiRsp after construction will not
        /// show through here.
        /// </summary>
        public uint? _emimoTimestamp;
        public uint? _emimoConsumption;
        public uint? _emimoReqTimestamp;
        public uint? _emimoReqConsumptionBcd;
        public int? _emimoStatusFlags;

        /// <summary>
        /// The underlying record that nearly every property below reads and writes. It is public
        /// and is replaced by the constructor that takes a response. Assigning a different record
        /// later does not clear the three cached wrappers, and the EMIMO fields keep the values
        /// copied at construction.
        /// </summary>
        public PnapiRsp pnapiRsp = new PnapiRsp();

        /// <summary>
        /// Computed on each read from EndpointType, so it follows any change to the endpoint type
        /// stored in pnapiRsp. Being virtual, a subclass can override the mapping.
        /// </summary>
        public virtual MarketType MarketType => EndpointType.ToMarketType();

        public uint EndpointId { get => pnapiRsp.EpId; set => pnapiRsp.EpId = value; }
        /// <summary>
        /// The type is stored as an int in pnapiRsp. The cast back to EndpointType does not check
        /// that the number names a defined member, so an unknown type code reads back as that raw
        /// value.
        /// </summary>
        public EndpointType EndpointType { get => (EndpointType)pnapiRsp.EpType; set => pnapiRsp.EpType = (int)value; }
        public int? EndpointDeviceClass { get => pnapiRsp.EpDeviceClass; set => pnapiRsp.EpDeviceClass = value; }
        /// <summary>
        /// The setter unwraps the value with .Value, so assigning null throws
        /// InvalidOperationException instead of clearing the tamper field. A non-null int is cast
        /// to ushort before it is stored.
        /// </summary>
        public int? Tamper { get => pnapiRsp.ScmTamper; set => pnapiRsp.ScmTamper = (ushort)value.Value; }
        public int? Consumption { get => pnapiRsp.Consumption; set => pnapiRsp.Consumption = value; }
        public uint? EmimoTimestamp { get => _emimoTimestamp; set => _emimoTimestamp = value; }
        public uint? EmimoConsumption { get => _emimoConsumption; set => _emimoConsumption = value; }
        public uint? EmimoReqTimestamp { get => _emimoReqTimestamp; set => _emimoReqTimestamp = value; }
        public uint? EmimoReqConsumptionBcd { get => _emimoReqConsumptionBcd; set => _emimoReqConsumptionBcd = value; }
        public int? EmimoStatusFlags { get => _emimoStatusFlags; set => _emimoStatusFlags = value; }
        /// <summary>
        /// Maps between the endpoint packet enum and the radio-side ERTPKT enum. The getter never
        /// returns null: any ERTPKT other than the three mapped kinds reads back as Unknown.
        /// </summary>
        public PacketType? ScmPktType
        {
            get
            {
                PacketType type;
                switch (pnapiRsp.ScmPktType)
                {
                    // Plain SCM maps to Scm, and the setter maps Scm back to SCM, so these
                    // two values round-trip.
                    case ERTPKT.SCM:
                        type = PacketType.Scm;
                        break;

                    case ERTPKT.HPSCM:
                        type = PacketType.HighPower_Scm;
                        break;

                    case ERTPKT.SCM_PLUS:
                        type = PacketType.Scm_Plus;
                        break;

                    // Unrecognised ERTPKT values read as Unknown instead of failing, so an
                    // unmapped packet kind is not reported as an error on read.
                    default:
                        type = PacketType.Unknown;
                        break;
                }
                return type;
            }
            // Only Scm, HighPower_Scm and Scm_Plus can be written; null and every other value,
            // including the Unknown the getter can return, throw. Reading this property and
            // writing the result back can therefore throw.
            set
            {
                if (value.HasValue)
                {
                    switch (value.Value)
                    {
                        case PacketType.Scm:
                            pnapiRsp.ScmPktType = ERTPKT.SCM;
                            break;

                        case PacketType.HighPower_Scm:
                            pnapiRsp.ScmPktType = ERTPKT.HPSCM;
                            break;

                        case PacketType.Scm_Plus:
                            pnapiRsp.ScmPktType = ERTPKT.SCM_PLUS;
                            break;
                        default:
                            // Throws a plain System.Exception, so callers cannot single out this
                            // case by a narrower exception type.
                            throw new Exception("Invalid ScmPacketType type.");
                    }
                }
                else
                    throw new Exception("Invalid ScmPacketType type.");
            }
        }
        /// <summary>
        /// Each of these properties reads and writes the matching pnapiRsp member directly, with no
        /// conversion, check or caching, so a change made through either side is seen by the other
        /// at once.
        /// </summary>
        public ushort? UtilityId { get => pnapiRsp.UtilityId; set => pnapiRsp.UtilityId = value; }
        public byte? LockType { get => pnapiRsp.LockType; set => pnapiRsp.LockType = value; }
        public byte? TiltDebounce { get => pnapiRsp.TiltDebounce; set => pnapiRsp.TiltDebounce = value; }
        public byte? Rollover { get => pnapiRsp.Rollover; set => pnapiRsp.Rollover = value; }
        public byte? EcrLatency { get => pnapiRsp.EcrLatency; set => pnapiRsp.EcrLatency = value; }
        public ushort? EcrType { get => pnapiRsp.EcrType; set => pnapiRsp.EcrType = value; }
        public byte? CntRate { get => pnapiRsp.CntRate; set => pnapiRsp.CntRate = value; }
        public uint? PressureComp { get => pnapiRsp.PressureComp; set => pnapiRsp.PressureComp = value; }
        public byte? EncoderDriverType { get => pnapiRsp.EncoderDriverType; set => pnapiRsp.EncoderDriverType = value; }
        public ushort? ApplicationField { get => pnapiRsp.ApplicationField; set => pnapiRsp.ApplicationField = value; }
        public bool? ExternalAntenna { get => pnapiRsp.ExternalAntenna; set => pnapiRsp.ExternalAntenna = value; }
        public byte? Prescaler { get => pnapiRsp.Prescaler; set => pnapiRsp.Prescaler = value; }
        public byte? CntSampleWidth { get => pnapiRsp.CntSampleWidth; set => pnapiRsp.CntSampleWidth = value; }
        public byte? CutOrientation { get => pnapiRsp.CutOrientation; set => pnapiRsp.CutOrientation = value; }
        public ushort? CntSampleRate { get => pnapiRsp.CntSampleRate; set => pnapiRsp.CntSampleRate = value; }
        public ushort? CutPeriod { get => pnapiRsp.CutPeriod; set => pnapiRsp.CutPeriod = value; }
        public byte? CutThreshold { get => pnapiRsp.CutThreshold; set => pnapiRsp.CutThreshold = value; }
        public ushort? LeakPeriod { get => pnapiRsp.LeakPeriod; set => pnapiRsp.LeakPeriod = value; }
        public byte? LeakThreshold { get => pnapiRsp.LeakThreshold; set => pnapiRsp.LeakThreshold = value; }
        public ushort? ReversePeriod { get => pnapiRsp.ReversePeriod; set => pnapiRsp.ReversePeriod = value; }
        public byte? ReverseThreshold { get => pnapiRsp.ReverseThreshold; set => pnapiRsp.ReverseThreshold = value; }
        public byte? MobileHiPwrBup { get => pnapiRsp.MobileHiPwrBup; set => pnapiRsp.MobileHiPwrBup = value; }
        public byte? CntHiDebounce { get => pnapiRsp.CntHiDebounce; set => pnapiRsp.CntHiDebounce = value; }
        public ushort? HiDebounceSampleRate { get => pnapiRsp.HiDebounceSampleRate; set => pnapiRsp.HiDebounceSampleRate = value; }
        public byte? CntLoDebounce { get => pnapiRsp.CntLoDebounce; set => pnapiRsp.CntLoDebounce = value; }
        public ushort? LoDebounceSampleRate { get => pnapiRsp.LoDebounceSampleRate; set => pnapiRsp.LoDebounceSampleRate = value; }
        public byte? BatteryGaugeTripPoint { get => pnapiRsp.BatteryGaugeTripPoint; set => pnapiRsp.BatteryGaugeTripPoint = value; }
        public byte? RfOutputPwr { get => pnapiRsp.RfOutputPwr; set => pnapiRsp.RfOutputPwr = value; }
        public byte? DefaultPktType { get => pnapiRsp.DefaultPktType; set => pnapiRsp.DefaultPktType = value; }
        public byte? BubbleUpPeriod { get => pnapiRsp.BubbleUpPeriod; set => pnapiRsp.BubbleUpPeriod = value; }
        public ushort? RelativeTimeRef { get => pnapiRsp.RelativeTimeRef; set => pnapiRsp.RelativeTimeRef = value; }
        public byte? DefPgmRxFreq { get => pnapiRsp.DefPgmRxFreq; set => pnapiRsp.DefPgmRxFreq = value; }
        public byte? LowerHalfBandOffset { get => pnapiRsp.LowerHalfBandOffset; set => pnapiRsp.LowerHalfBandOffset = value; }
        public byte? UpperHalfBandOffset { get => pnapiRsp.UpperHalfBandOffset; set => pnapiRsp.UpperHalfBandOffset = value; }
        public ushort? NetConfigureField { get => pnapiRsp.NetConfigureField; set => pnapiRsp.NetConfigureField = value; }
        public byte? NetBupMultiplier { get => pnapiRsp.NetBupMultiplier; set => pnapiRsp.NetBupMultiplier = value; }
        public byte? NetBupSkip { get => pnapiRsp.NetBupSkip; set => pnapiRsp.NetBupSkip = value; }
        public uint? InitialReading { get => pnapiRsp.InitialReading; set => pnapiRsp.InitialReading = value; }
        public byte? DftHour { get => pnapiRsp.DftHour; set => pnapiRsp.DftHour = value; }
        public byte? DftBupConfigure { get => pnapiRsp.DftBupConfigure; set => pnapiRsp.DftBupConfigure = value; }
        public byte? LsBupConfigure { get => pnapiRsp.LsBupConfigure; set => pnapiRsp.LsBupConfigure = value; }
        public byte? RemoteDiscoEnabled { get => pnapiRsp.RemoteDiscoEnabled; set => pnapiRsp.RemoteDiscoEnabled = value; }
        public ushort? ActivationCnt { get => pnapiRsp.ActivationCnt; set => pnapiRsp.ActivationCnt = value; }
        public byte? TempOverrideCnt { get => pnapiRsp.TempOverrideCnt; set => pnapiRsp.TempOverrideCnt = value; }
        public byte? BattOverrideCnt { get => pnapiRsp.BattOverrideCnt; set => pnapiRsp.BattOverrideCnt = value; }
        public ushort? ExerciseCnt { get => pnapiRsp.ExerciseCnt; set => pnapiRsp.ExerciseCnt = value; }
        /// <summary>
        /// Arrays are returned and stored by reference, not copied. Changing an element of the
        /// array obtained here changes the array held by pnapiRsp.
        /// </summary>
        public uint[] AlarmEventTimestamp { get => pnapiRsp.AlarmEventTimestamp; set => pnapiRsp.AlarmEventTimestamp = value; }
        public byte[] AlarmEventId { get => pnapiRsp.AlarmEventId; set => pnapiRsp.AlarmEventId = value; }
        public byte? BattThreshold { get => pnapiRsp.BattThreshold; set => pnapiRsp.BattThreshold = value; }
        public ushort? BattConsRollover { get => pnapiRsp.BattConsRollover; set => pnapiRsp.BattConsRollover = value; }
        public byte? BattBitsCleared { get => pnapiRsp.BattBitsCleared; set => pnapiRsp.BattBitsCleared = value; }
        public uint? BattCapacity { get => pnapiRsp.BattCapacity; set => pnapiRsp.BattCapacity = value; }
        public byte? BattModel { get => pnapiRsp.BattModel; set => pnapiRsp.BattModel = value; }
        public byte? BattLowThreshold { get => pnapiRsp.BattLowThreshold; set => pnapiRsp.BattLowThreshold = value; }
        public byte? HopConfiguration { get => pnapiRsp.HopConfiguration; set => pnapiRsp.HopConfiguration = value; }
        public byte? EpBehavior { get => pnapiRsp.EpBehavior; set => pnapiRsp.EpBehavior = value; }
        public byte? ExtBupPktType { get => pnapiRsp.ExtBupPktType; set => pnapiRsp.ExtBupPktType = value; }
        public byte? NumMarks { get => pnapiRsp.NumMarks; set => pnapiRsp.NumMarks = value; }
        public byte? RegMode { get => pnapiRsp.RegMode; set => pnapiRsp.RegMode = value; }
        public ushort? NumIntervals { get => pnapiRsp.NumIntervals; set => pnapiRsp.NumIntervals = value; }
        public byte? IdmPeriod { get => pnapiRsp.IdmPeriod; set => pnapiRsp.IdmPeriod = value; }
        public uint? KhFactor { get => pnapiRsp.KhFactor; set => pnapiRsp.KhFactor = value; }
        /// <summary>
        /// From here on, several property names differ from the pnapiRsp member they map to, such
        /// as ReverseRotationTamper to RevRotTamper and PowerOutageCount to PwrOutCnt. Use the
        /// member name when tracing a value into the record.
        /// </summary>
        public bool? ReverseRotationTamper { get => pnapiRsp.RevRotTamper; set => pnapiRsp.RevRotTamper = value; }
        public byte? ReverseRotationCount { get => pnapiRsp.RevRotCnt; set => pnapiRsp.RevRotCnt = value; }
        public bool? PulseInitTamper { get => pnapiRsp.PulseInitTamper; set => pnapiRsp.PulseInitTamper = value; }
        public byte? PulseInitTamperCount { get => pnapiRsp.PulseInitTamperCnt; set => pnapiRsp.PulseInitTamperCnt = value; }
        public byte? PowerOutageCount { get => pnapiRsp.PwrOutCnt; set => pnapiRsp.PwrOutCnt = value; }
        public byte? TiltPowerDownCount { get => pnapiRsp.TiltPwdnCnt; set => pnapiRsp.TiltPwdnCnt = value; }
        public byte? TiltTamperCount { get => pnapiRsp.TiltTamperCnt; set => pnapiRsp.TiltTamperCnt = value; }
        public ushort? LastInterval { get => pnapiRsp.LastInterval; set => pnapiRsp.LastInterval = value; }
        public ushort? PowerOutageFlags { get => pnapiRsp.PwrOutageFlags; set => pnapiRsp.PwrOutageFlags = value; }
        public ushort? IdmSequence { get => pnapiRsp.IdmSequence; set => pnapiRsp.IdmSequence = value; }
        public bool? IdmEnable { get => pnapiRsp.IdmEnable; set => pnapiRsp.IdmEnable = value; }
        public ushort? ReprogramCount { get => pnapiRsp.ReprogCnt; set => pnapiRsp.ReprogCnt = value; }
        public ushort? WatchDogRecCount { get => pnapiRsp.WdogRecCnt; set => pnapiRsp.WdogRecCnt = value; }
        public ushort? Why15Type { get => pnapiRsp.Why15Type; set => pnapiRsp.Why15Type = value; }
        public ushort? CodeVersion { get => pnapiRsp.CodeVersion; set => pnapiRsp.CodeVersion = value; }
        public ushort? CutDebounce { get => pnapiRsp.CutDebounce; set => pnapiRsp.CutDebounce = value; }
        public byte? PA1Code { get => pnapiRsp.PA1Code; set => pnapiRsp.PA1Code = value; }
        public byte? QuickHopHiChannel { get => pnapiRsp.QuickHopHiChannel; set => pnapiRsp.QuickHopHiChannel = value; }
        public byte? QuickHopLoChannel { get => pnapiRsp.QuickHopLoChannel; set => pnapiRsp.QuickHopLoChannel = value; }
        public byte? QuickHopPA1Code { get => pnapiRsp.QuickHopPA1Code; set => pnapiRsp.QuickHopPA1Code = value; }
        public ushort? ReadLatency { get => pnapiRsp.ReadLatency; set => pnapiRsp.ReadLatency = value; }


        /// <summary>
        /// The security log retrieved from the EP being programmed
        /// </summary>
        public SecurityLogEntry[] SecurityLog
        {
            // Builds a new SecurityLogEntry array from the raw entries on every read, so two reads
            // return different arrays, and replacing an element of a returned array does not
            // change pnapiRsp. The ?. check yields null when pnapiRsp itself is null, as well as
            // when it holds no log.
            get { return pnapiRsp?.SecurityLog == null ? null : pnapiRsp.SecurityLog.Select(x => new SecurityLogEntry(x)).ToArray(); }
            // Converts each entry back with ToPnapiSecureLogEntry and replaces the whole raw log;
            // assigning null clears it. To change the log, assign a complete array here.
            set { pnapiRsp.SecurityLog = value == null ? null : value.Select(x => x.ToPnapiSecureLogEntry()).ToArray(); }
        }

        /// <summary>
        /// The security state retrieved from the EP being programmed
        /// </summary>
        public SecurityInfo SecurityState
        {
            get
            {
                // The wrapper is built only on the first read that finds a raw state. While
                // pnapiRsp.SecurityState stays null, each read checks again and returns null.
                if(_securityState == null)
                {
                    if(pnapiRsp?.SecurityState != null)
                    {
                        _securityState = new SecurityInfo(ref pnapiRsp.SecurityState);
                    }
                }
                return _securityState;
            }
            set
            {
                // Converts the wrapper to its raw form and stores it in pnapiRsp. The cache is
                // then rebuilt from the stored raw value rather than keeping the passed-in object,
                // so the getter afterwards returns a new SecurityInfo, not the instance that was
                // assigned.
                pnapiRsp.SecurityState = value.ToS100EpSecurityState();
                _securityState = new SecurityInfo(ref pnapiRsp.SecurityState);
            }
        }

        /// <summary>
        /// The peripheral info record, if requested and received from the EP
        /// </summary>
        public PeripheralInfo PeripheralRecord
        {
            get
            {
                // Same lazy pattern as SecurityState: the wrapper is built from
                // pnapiRsp.PerifRecord on the first read that finds one, then cached.
                if(_peripheralRecord == null)
                {
                    if(pnapiRsp?.PerifRecord != null)
                    {
                        _peripheralRecord = new PeripheralInfo(ref pnapiRsp.PerifRecord);
                    }
                }
                return _peripheralRecord;
            }
            set
            {
                // As with SecurityState, the cache is rebuilt from the converted record, so a
                // later read yields a new PeripheralInfo rather than the object that was assigned.
                pnapiRsp.PerifRecord = value.ToPnapi100WRec();
                _peripheralRecord = new PeripheralInfo(ref pnapiRsp.PerifRecord);
            }
        }

        /// <summary>
        /// Geo mode data read from the endpoint, wrapped and cached the same way as SecurityState
        /// and PeripheralRecord.
        /// </summary>
        public GeoModeRead GeoModeInfo
        {
            get
            {
                if (_geoModeInfo == null)
                {
                    if (pnapiRsp?.GeoModeInfo != null)
                    {
                        _geoModeInfo = new GeoModeRead(ref pnapiRsp.GeoModeInfo);
                    }
                }
                return _geoModeInfo;
            }
            set
            {
                // Unlike the other two setters, this one uses ?. on the value. A null value stores
                // null in pnapiRsp.GeoModeInfo instead of calling the conversion, and the cache is
                // then rebuilt from whatever was stored.
                pnapiRsp.GeoModeInfo = value?.ToS100GeoModeRead();
                _geoModeInfo = new GeoModeRead(ref pnapiRsp.GeoModeInfo);
            }
        }

        /// <summary>
        /// The getter uses ?. and returns null when pnapiRsp is null, while the setter dereferences
        /// pnapiRsp directly.
        /// </summary>
        public TXCONFIG? TransmitConfiguration { get => pnapiRsp?.TransmitConfiguration; set => pnapiRsp.TransmitConfiguration = value; }
        /// <summary>
        /// Like the alarm arrays, the tag array is handed out and stored by reference.
        /// </summary>
        public ushort[] ConfigurationTag { get => pnapiRsp.ConfigurationTag; set => pnapiRsp.ConfigurationTag = value; }
        public ushort? HighFlowRateSamplingFrequency { get => pnapiRsp.HighFlowRateSamplingFrequency; set => pnapiRsp.HighFlowRateSamplingFrequency = value; }
        public ushort? HighFlowRateAggregationWindow { get => pnapiRsp.HighFlowRateAggregationWindow; set => pnapiRsp.HighFlowRateAggregationWindow = value; }
        public uint? HighFlowRateThreshold { get => pnapiRsp.HighFlowRateThreshold; set => pnapiRsp.HighFlowRateThreshold = value; }
        public ushort? HighTemperatureThreshold { get => pnapiRsp.HighTemperatureThreshold; set => pnapiRsp.HighTemperatureThreshold = value; }
        /// <summary>
        /// The prover, firmware and OLS properties map onto pnapiRsp members with underscores or
        /// shortened names, such as FmwVerComms_LegallyRelevant and OlsSerialNum. Their values pass
        /// through unchanged.
        /// </summary>
        public ushort? ProverPulseWeight { get => pnapiRsp.PROVER_PulseWeight; set => pnapiRsp.PROVER_PulseWeight = value; }
        public ushort? ProverPulseWidth { get => pnapiRsp.PROVER_PulseWidth; set => pnapiRsp.PROVER_PulseWidth = value; }
        public ushort? ProverMaximumTime { get => pnapiRsp.PROVER_MaximumTime; set => pnapiRsp.PROVER_MaximumTime = value; }
        public ushort? PrimaryTemperatureCompConfig { get => pnapiRsp.PrimaryTemperatureCompConfig; set => pnapiRsp.PrimaryTemperatureCompConfig = value; }
        public uint? FirmwareVersionCommunicationsFixedLegallyRelevant { get => pnapiRsp.FmwVerComms_FixedLegallyRelevant; set => pnapiRsp.FmwVerComms_FixedLegallyRelevant = value; }
        public uint? FirmwareVersionCommunicationsLegallyRelevant { get => pnapiRsp.FmwVerComms_LegallyRelevant; set => pnapiRsp.FmwVerComms_LegallyRelevant = value; }
        public uint? FirmwareVersionMetrologyNonLegallyRelevant { get => pnapiRsp.FmwVerMetrology_NonLegallyRelevant; set => pnapiRsp.FmwVerMetrology_NonLegallyRelevant = value; }
        public uint? FirmwareVersionMetrologyLegallyRelevant { get => pnapiRsp.FmwVerMetrology_LegallyRelevant; set => pnapiRsp.FmwVerMetrology_LegallyRelevant = value; }
        public uint? FirmwareVersionMetrologyFixedLegallyRelevant { get => pnapiRsp.FmwVerMetrology_FixedLegallyRelevant; set => pnapiRsp.FmwVerMetrology_FixedLegallyRelevant = value; }
        public uint? FirmwareCRCUltrasonic { get => pnapiRsp.FmwCrcUltrasonic; set => pnapiRsp.FmwCrcUltrasonic = value; }
        public ushort? ShutoffConfiguration { get => pnapiRsp.ShutoffConfiguration; set => pnapiRsp.ShutoffConfiguration = value; }
        public ushort? DisplayUnits { get => pnapiRsp.DisplayUnits; set => pnapiRsp.DisplayUnits = value; }
        public uint? OLSSerialNumber { get => pnapiRsp.OlsSerialNum; set => pnapiRsp.OlsSerialNum = value; }
        public uint? OLSHardwareVersion { get => pnapiRsp.OlsHdwVer; set => pnapiRsp.OlsHdwVer = value; }
        public uint? OLSFirmwareVersion { get => pnapiRsp.OlsFmwVer; set => pnapiRsp.OlsFmwVer = value; }
        public ushort? IsSealed { get => pnapiRsp.IsSealed; set => pnapiRsp.IsSealed = value; }
        public ushort? DisplayDigitsRight { get => pnapiRsp.DisplayDigitsRight; set => pnapiRsp.DisplayDigitsRight = value; }
        public uint? BootloaderFirmwareVersion { get => pnapiRsp.BootloaderFirmwareVersion; set => pnapiRsp.BootloaderFirmwareVersion = value; }
        public uint? HighPressureThreshold { get => pnapiRsp.HighPressureThreshold; set => pnapiRsp.HighPressureThreshold = value; }
        public uint? LowPressureThreshold { get => pnapiRsp.LowPressureThreshold; set => pnapiRsp.LowPressureThreshold = value; }
        public uint? PressureTamperThreshold { get => pnapiRsp.PressureTamperThreshold; set => pnapiRsp.PressureTamperThreshold = value; }
        public ushort? PressAndTempDataCapturePeriod { get => pnapiRsp.PressAndTempDataCapturePeriod; set => pnapiRsp.PressAndTempDataCapturePeriod = value; }

        /// <summary>
        /// Keeps the empty PnapiRsp from the field initializer. The EMIMO fields stay null until
        /// they are set through their properties.
        /// </summary>
        public CheckResponse() { }

        /// <summary>
        /// Creates a new CheckResponse instance from a PNAPI response.
        /// </summary>
        /// <param name="rsp">Response from PNAPI after check program is complete</param>
        public CheckResponse(PnapiRsp rsp)
        {
            // A null response is replaced by an empty record, so every property has a record to
            // read and write. The EMIMO values copied below then hold whatever a new PnapiRsp
            // contains.
            if (rsp == null)
            {
                pnapiRsp = new PnapiRsp();
            }
            else
            {
                pnapiRsp = rsp;
            }
            // Copies the EMIMO values once. After this they are independent of pnapiRsp, and the
            // order of the five copies does not matter.
            _emimoTimestamp = pnapiRsp?.EmimoTimestamp;
            _emimoReqTimestamp = pnapiRsp?.EmimoReqTimestamp;
            _emimoConsumption = pnapiRsp?.EmimoConsumption;
            _emimoReqConsumptionBcd = pnapiRsp?.EmimoReqConsumptionBcd;
            _emimoStatusFlags = pnapiRsp?.EmimoStatusFlags;
        }
    }
}
