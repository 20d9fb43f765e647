// Stand-in for the maker's PNAPI library (endpoint check/program API), which is not served.
// It holds only the members that the project's built files call; it talks to no endpoint.
namespace Galrivan.Mobile.Pnapi
{
    /// <summary>Single-transaction options of a PNAPI command.</summary>
    public enum PNAPI_TRANSOPT
    {
        PNAPI_NO_TRANSITION = 0,
        PNAPI_ENFORCED_TRANSITION_DEMAND_RESET,
        PNAPI_ENFORCED_TRANSITION_CLEAR_SERVICE_ALARMS,
        PNAPI_ENFORCED_TRANSITION_REPROGRAM,
    }

    /// <summary>The kind of SCM packet an endpoint sends.</summary>
    public enum ERTPKT
    {
        SCM,
        HPSCM,
        SCM_PLUS,
    }

    /// <summary>Transmit configuration of an endpoint.</summary>
    public enum TXCONFIG
    {
    }

    /// <summary>One entry of an endpoint's security log.</summary>
    public class S100EpSecurityLogEntry
    {
        public uint Timestamp { get; set; }
        public uint TrackingId { get; set; }
        public byte CommandId { get; set; }
        public byte Response { get; set; }
    }

    /// <summary>The security state (key IDs and flags) of an endpoint.</summary>
    public class S100EpSecurityState
    {
        public ushort? KeyIdUtility { get; set; }
        public ushort? KeyIdReading1 { get; set; }
        public ushort? KeyIdReading2 { get; set; }
        public ushort? KeyIdProgramming1 { get; set; }
        public ushort? KeyIdProgramming2 { get; set; }
        public ushort? KeyIdRecovery1 { get; set; }
        public ushort? KeyIdRevocation1 { get; set; }
        public ushort? KeyIdRevocation2 { get; set; }
        public ushort SecurityFlags { get; set; }
    }

    /// <summary>The GEO-mode settings of an endpoint.</summary>
    public class S100GeoModeRead
    {
        public byte GeoModeStatus { get; set; }
        public byte GeoAutoLossEnabled { get; set; }
        public byte GeoBeaconPwrLevel { get; set; }
        public ushort GeoAutoLossHrs { get; set; }
        public uint GeoPartnerId { get; set; }
        public ushort GeoTimeDrift { get; set; }
        public byte GeoLockLossCriteria { get; set; }
        public byte GeoCrystalDrift { get; set; }
        public byte GeoAcqListenRetries { get; set; }
        public ushort GeoTmMaxListenRetries { get; set; }
        public ushort GeoLockLossPeriod { get; set; }
    }

    /// <summary>The peripheral (leak sensor, valve) record of a 100W endpoint.</summary>
    public class PNAPI_PERIPH_100W_REC
    {
        public uint EpId { get; set; }
        public uint Timestamp { get; set; }
        public ushort DataType { get; set; }
        public ushort LsEnable { get; set; }
        public ushort LsCommunications { get; set; }
        public ushort LsModuleVer { get; set; }
        public uint ValveModuleVer { get; set; }
        public ushort ValveState { get; set; }
        public ushort ValveStatus { get; set; }
        public int EpType { get; set; }
    }

    /// <summary>A PNAPI check response: the endpoint's values as read; the records are fields, passed by ref.</summary>
    public class PnapiRsp
    {
        public uint EpId { get; set; }
        public int? EpDeviceClass { get; set; }
        public int? Consumption { get; set; }
        public ushort? UtilityId { get; set; }
        public byte? LockType { get; set; }
        public byte? TiltDebounce { get; set; }
        public byte? Rollover { get; set; }
        public byte? EcrLatency { get; set; }
        public ushort? EcrType { get; set; }
        public byte? CntRate { get; set; }
        public uint? PressureComp { get; set; }
        public byte? EncoderDriverType { get; set; }
        public ushort? ApplicationField { get; set; }
        public bool? ExternalAntenna { get; set; }
        public byte? Prescaler { get; set; }
        public byte? CntSampleWidth { get; set; }
        public byte? CutOrientation { get; set; }
        public ushort? CntSampleRate { get; set; }
        public ushort? CutPeriod { get; set; }
        public byte? CutThreshold { get; set; }
        public ushort? LeakPeriod { get; set; }
        public byte? LeakThreshold { get; set; }
        public ushort? ReversePeriod { get; set; }
        public byte? ReverseThreshold { get; set; }
        public byte? MobileHiPwrBup { get; set; }
        public byte? CntHiDebounce { get; set; }
        public ushort? HiDebounceSampleRate { get; set; }
        public byte? CntLoDebounce { get; set; }
        public ushort? LoDebounceSampleRate { get; set; }
        public byte? BatteryGaugeTripPoint { get; set; }
        public byte? RfOutputPwr { get; set; }
        public byte? DefaultPktType { get; set; }
        public byte? BubbleUpPeriod { get; set; }
        public ushort? RelativeTimeRef { get; set; }
        public byte? DefPgmRxFreq { get; set; }
        public byte? LowerHalfBandOffset { get; set; }
        public byte? UpperHalfBandOffset { get; set; }
        public ushort? NetConfigureField { get; set; }
        public byte? NetBupMultiplier { get; set; }
        public byte? NetBupSkip { get; set; }
        public uint? InitialReading { get; set; }
        public byte? DftHour { get; set; }
        public byte? DftBupConfigure { get; set; }
        public byte? LsBupConfigure { get; set; }
        public byte? RemoteDiscoEnabled { get; set; }
        public ushort? ActivationCnt { get; set; }
        public byte? TempOverrideCnt { get; set; }
        public byte? BattOverrideCnt { get; set; }
        public ushort? ExerciseCnt { get; set; }
        public uint[] AlarmEventTimestamp { get; set; }
        public byte[] AlarmEventId { get; set; }
        public byte? BattThreshold { get; set; }
        public ushort? BattConsRollover { get; set; }
        public byte? BattBitsCleared { get; set; }
        public uint? BattCapacity { get; set; }
        public byte? BattModel { get; set; }
        public byte? BattLowThreshold { get; set; }
        public byte? HopConfiguration { get; set; }
        public byte? EpBehavior { get; set; }
        public byte? ExtBupPktType { get; set; }
        public byte? NumMarks { get; set; }
        public byte? RegMode { get; set; }
        public ushort? NumIntervals { get; set; }
        public byte? IdmPeriod { get; set; }
        public uint? KhFactor { get; set; }
        public bool? RevRotTamper { get; set; }
        public byte? RevRotCnt { get; set; }
        public bool? PulseInitTamper { get; set; }
        public byte? PulseInitTamperCnt { get; set; }
        public byte? PwrOutCnt { get; set; }
        public byte? TiltPwdnCnt { get; set; }
        public byte? TiltTamperCnt { get; set; }
        public ushort? LastInterval { get; set; }
        public ushort? PwrOutageFlags { get; set; }
        public ushort? IdmSequence { get; set; }
        public bool? IdmEnable { get; set; }
        public ushort? ReprogCnt { get; set; }
        public ushort? WdogRecCnt { get; set; }
        public ushort? Why15Type { get; set; }
        public ushort? CodeVersion { get; set; }
        public ushort? CutDebounce { get; set; }
        public byte? PA1Code { get; set; }
        public byte? QuickHopHiChannel { get; set; }
        public byte? QuickHopLoChannel { get; set; }
        public byte? QuickHopPA1Code { get; set; }
        public ushort? ReadLatency { get; set; }
        public TXCONFIG? TransmitConfiguration { get; set; }
        public ushort[] ConfigurationTag { get; set; }
        public ushort? HighFlowRateSamplingFrequency { get; set; }
        public ushort? HighFlowRateAggregationWindow { get; set; }
        public uint? HighFlowRateThreshold { get; set; }
        public ushort? HighTemperatureThreshold { get; set; }
        public ushort? PROVER_PulseWeight { get; set; }
        public ushort? PROVER_PulseWidth { get; set; }
        public ushort? PROVER_MaximumTime { get; set; }
        public ushort? PrimaryTemperatureCompConfig { get; set; }
        public uint? FmwVerComms_FixedLegallyRelevant { get; set; }
        public uint? FmwVerComms_LegallyRelevant { get; set; }
        public uint? FmwVerMetrology_NonLegallyRelevant { get; set; }
        public uint? FmwVerMetrology_LegallyRelevant { get; set; }
        public uint? FmwVerMetrology_FixedLegallyRelevant { get; set; }
        public uint? FmwCrcUltrasonic { get; set; }
        public ushort? ShutoffConfiguration { get; set; }
        public ushort? DisplayUnits { get; set; }
        public uint? OlsSerialNum { get; set; }
        public uint? OlsHdwVer { get; set; }
        public uint? OlsFmwVer { get; set; }
        public ushort? IsSealed { get; set; }
        public ushort? DisplayDigitsRight { get; set; }
        public uint? BootloaderFirmwareVersion { get; set; }
        public uint? HighPressureThreshold { get; set; }
        public uint? LowPressureThreshold { get; set; }
        public uint? PressureTamperThreshold { get; set; }
        public ushort? PressAndTempDataCapturePeriod { get; set; }
        public int EpType { get; set; }
        public ushort ScmTamper { get; set; }
        public ERTPKT ScmPktType { get; set; }
        public uint? EmimoTimestamp { get; set; }
        public uint? EmimoReqTimestamp { get; set; }
        public uint? EmimoConsumption { get; set; }
        public uint? EmimoReqConsumptionBcd { get; set; }
        public int? EmimoStatusFlags { get; set; }
        public S100EpSecurityLogEntry[] SecurityLog;
        public S100EpSecurityState SecurityState;
        public PNAPI_PERIPH_100W_REC PerifRecord;
        public S100GeoModeRead GeoModeInfo;
    }

    /// <summary>The index (register) record of an Intelis gas endpoint.</summary>
    public class PNAPI_INDEXES_INTELISGAS_REC
    {
    }

    /// <summary>The peripheral record of an Intelis gas endpoint.</summary>
    public class PNAPI_PERIPH_INTELISGAS_REC
    {
    }

    /// <summary>Endpoint type tests over the int endpoint type (the radio's EndpointType codes).</summary>
    public static class PnapiUtils
    {
        // The 100 series codes carry bit 8; the low nibble is the ERT type (0x0B water; 0x00 and
        // 0x0C gas).
        private const int FamilyMask = 0x10F;

        public static bool TYPE_ANY_100W(int endpointType)
        {
            return (endpointType & FamilyMask) == 0x10B;
        }

        public static bool TYPE_ANY_100G(int endpointType)
        {
            return (endpointType & FamilyMask) == 0x100 || (endpointType & FamilyMask) == 0x10C;
        }
    }
}
