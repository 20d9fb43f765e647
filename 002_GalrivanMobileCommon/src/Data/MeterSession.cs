/*
 * Holds everything the handheld records about one read of a meter: route and meter keys, read
 * codes and priority, the formatted and raw values, trouble and skip codes, radio endpoint
 * settings, counters and the read time. Every stored property writes through the base Set. The
 * [Ignore] flags and messages are worked out again on each get, from these columns or from the
 * repository, so they always match the current values. Child rows from two-way replies collect in
 * lists that are created on first use, until the caller stores them. Save hands the whole object
 * to the repository, and Refresh only re-notifies bound views.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Radio;
using SQLite;

namespace Galrivan.Mobile.Common.Data
{
    /// <summary>
    /// One reading of a meter on a route (a meter can hold several, one per read item). Stored as a
    /// SQLite row and sent as a table entity; property changes go through Set so bound views update.
    /// </summary>
    public partial class MeterSession : AzureTableEntityBase, IRouteTable
    {
        #region Fields
        /// <summary>
        /// Backing fields, each written only through its property's setter so that a change notice
        /// is raised. The child lists at the end are the exception: their setters assign them
        /// directly.
        /// </summary>
        private string m_RouteId;
        private string m_MeterId;
        private ReadCodeType m_ReadCode;
        private ReadMethod m_ReadMethod;
        private ReadConditionType m_ReadCondition;
        private ReadPriorityType m_ReadPriority;
        private ReadDirection m_ReadDirection;
        private RFReadStatus m_RFReadStatus;
        private ReadValidationType m_TypeOfReadValidation;
        private ReadLoadProfileType m_ReadLoadProfileFlag;
        private MeterCategoryType m_AssociatedMeterCategory;
        private string m_MeterValue;
        private string m_RawRead;
        private string m_RawSecondaryRead;
        private string m_Prompt;
        private string m_ReadType;
        private string m_ReadItemListID;
        private bool m_IsReadItem;
        private string m_SkipCode;
        private string m_TroubleCode1;
        private string m_TroubleCode2;
        private string m_TroubleCode3;
        private string m_TroubleCode4;
        private string m_TroubleCode5;
        private string m_TroubleCode6;
        private string m_TroubleMessage;
        private string m_DeviceID;
        private string m_MacAddress;
        private string m_ChangedWandDeviceId;
        private string m_RateID;
        private string m_P4UtilityTypeReadIndicator;
        private string m_DataCollectorID;
        private string m_DataCollectorUserID;
        private string m_Alerts;
        private uint m_EndpointId;
        private int m_TypeOfEndpointDB;
        /// <summary>
        /// Nullable, so null stays distinct from a received byte value of 0.
        /// </summary>
        private byte? m_ExtendedEndpointTypeReceived;
        private PacketType m_RfPacketType;
        private int m_CarrierFrequency;
        private WakeupToneType m_WakeupTone;
        private bool m_IsMultiOutput;
        private FCSDeviceClass m_DeviceClass;
        private int m_ReadOrder;
        private int m_ProcessedOrder;
        private int m_SequenceNumber;
        private int m_GalrivanSequenceNumber;
        private int m_NumberDials;
        private int m_NumberDecimals;
        private int m_ConsecutiveEstimates;
        private double m_ConstantMultiplier;
        private long m_Hi1;
        private long m_Hi2;
        private long m_Low1;
        private long m_Low2;
        /// <summary>
        /// Nullable, unlike PreviousConsumption, so an absent previous read stays distinct from a
        /// read of 0.
        /// </summary>
        private long? m_PreviousRead;
        private long m_PreviousConsumption;
        private DateTime m_PreviousReadDateTime;
        private long m_NegativeDialCreep;
        private int m_Tamper1;
        private int m_Tamper2;
        private int m_PreviousTamper1;
        private int m_PreviousTamper2;
        private bool m_HasTamper;
        private bool m_NotifyOnTamperDetection;
        private int m_WandCorruptionInd;
        private int m_ReadAttempts;
        private int m_ReadClearCount;
        private int m_CurrentValidationFailureCount;
        /// <summary>
        /// The four command counters are nullable, so an unset counter is kept apart from a count
        /// of 0.
        /// </summary>
        private int? m_BadReadCount;
        private int? m_EndpointResponseCount;
        private int? m_SuccessfulCommandCount;
        private int? m_TotalCommandRequestsCount;
        private int m_NumberOfAdvancedAMR;
        private bool m_ManualPromptFlag;
        private bool m_IsReEntry;
        private bool m_ReadManuallyFlagForAlert;
        private bool m_ResetCheckReq;
        private bool m_CustomerSupplied;
        private bool m_UsedSpecCharOnMtrNumVerify;
        private bool m_IsChangeMeterSessionDataAdd;
        private bool m_IsChangeMeterSessionDataUpdate;
        /// <summary>
        /// Three states: null (unset), true and false.
        /// </summary>
        private bool? m_OverrideOpticalProbeToManual;
        /// <summary>
        /// The read time is kept only as raw ticks, since this is the stored column; ReadDateTime
        /// converts both ways.
        /// </summary>
        private long m_ReadDateTimeTicks;
        /// <summary>
        /// Nullable, so a read without coordinates stays distinct from a position of 0,0.
        /// </summary>
        private double? m_ReadLatitude;
        private double? m_ReadLongitude;
        private TimeSpan m_ElapsedTime;
        /// <summary>
        /// The child lists start null and are created by their property getters on first access.
        /// </summary>
        private List<AdvancedAMRRead> m_AdvancedAMRReads;
        private List<DemandResult> m_DemandResults;
        private List<EndpointEventLog> m_EndpointEventLogs;
        private List<LeakSensorOutput> m_LeakSensorOutputs;
        private List<TOUEnergyRead> m_TOUEnergyReads;
        private List<TotalDemandResult> m_TotalDemandResults;
        private List<TotalEnergyRead> m_TotalEnergyReads;
        private List<LeakSensorOutputReading> m_LeakSensorOutputReadings;
        #endregion

        /// <summary>
        /// Parameterless, so SQLite-net can build the rows it loads. Every field starts at its type
        /// default, so ReadCode is Missed, ReadOrder is 0 and ReadDateTime is null until they are
        /// set.
        /// </summary>
        public MeterSession() : base() { }

        #region Stored properties
        /// <summary>
        /// [Indexed] makes SQLite-net create an index on this column, so fetching a route's
        /// sessions needs no full table scan.
        /// </summary>
        [Indexed]
        public string RouteId { get => m_RouteId; set => Set(ref m_RouteId, value); }

        /// <summary>
        /// Also indexed. A meter can have several sessions (one per read item), so MeterId alone
        /// does not pick out one row.
        /// </summary>
        [Indexed]
        public string MeterId { get => m_MeterId; set => Set(ref m_MeterId, value); }

        /// <summary>
        /// Missed (0) is the code of a session not read yet; the done/not-done counts compare
        /// against it.
        /// </summary>
        public ReadCodeType ReadCode { get => m_ReadCode; set => Set(ref m_ReadCode, value); }
        /// <summary>
        /// SQLite-net stores enum columns like these as their integer values, so renumbering an
        /// enum member changes what old rows mean.
        /// </summary>
        public ReadMethod ReadMethod { get => m_ReadMethod; set => Set(ref m_ReadMethod, value); }
        public ReadConditionType ReadCondition { get => m_ReadCondition; set => Set(ref m_ReadCondition, value); }
        public ReadPriorityType ReadPriority { get => m_ReadPriority; set => Set(ref m_ReadPriority, value); }
        public ReadDirection ReadDirection { get => m_ReadDirection; set => Set(ref m_ReadDirection, value); }
        public RFReadStatus RFReadStatus { get => m_RFReadStatus; set => Set(ref m_RFReadStatus, value); }
        public ReadValidationType TypeOfReadValidation { get => m_TypeOfReadValidation; set => Set(ref m_TypeOfReadValidation, value); }
        public ReadLoadProfileType ReadLoadProfileFlag { get => m_ReadLoadProfileFlag; set => Set(ref m_ReadLoadProfileFlag, value); }
        public MeterCategoryType AssociatedMeterCategory { get => m_AssociatedMeterCategory; set => Set(ref m_AssociatedMeterCategory, value); }

        /// <summary>
        /// The formatted reading; null or empty while nothing is read.
        /// </summary>
        public string MeterValue { get => m_MeterValue; set => Set(ref m_MeterValue, value); }
        /// <summary>
        /// Raw forms of the reading, kept apart from the formatted MeterValue.
        /// </summary>
        public string RawRead { get => m_RawRead; set => Set(ref m_RawRead, value); }
        public string RawSecondaryRead { get => m_RawSecondaryRead; set => Set(ref m_RawSecondaryRead, value); }
        public string Prompt { get => m_Prompt; set => Set(ref m_Prompt, value); }
        public string ReadType { get => m_ReadType; set => Set(ref m_ReadType, value); }
        public string ReadItemListID { get => m_ReadItemListID; set => Set(ref m_ReadItemListID, value); }
        public bool IsReadItem { get => m_IsReadItem; set => Set(ref m_IsReadItem, value); }
        /// <summary>
        /// Used by SkipReasonMsg only while ReadCode is Skipped; there the code is also looked up
        /// in the codes cache for its text.
        /// </summary>
        public string SkipCode { get => m_SkipCode; set => Set(ref m_SkipCode, value); }
        /// <summary>
        /// The six trouble-code slots are read together by HasTroubleCode and filled by position by
        /// ApplyTroubleCodes.
        /// </summary>
        public string TroubleCode1 { get => m_TroubleCode1; set => Set(ref m_TroubleCode1, value); }
        public string TroubleCode2 { get => m_TroubleCode2; set => Set(ref m_TroubleCode2, value); }
        public string TroubleCode3 { get => m_TroubleCode3; set => Set(ref m_TroubleCode3, value); }
        public string TroubleCode4 { get => m_TroubleCode4; set => Set(ref m_TroubleCode4, value); }
        public string TroubleCode5 { get => m_TroubleCode5; set => Set(ref m_TroubleCode5, value); }
        public string TroubleCode6 { get => m_TroubleCode6; set => Set(ref m_TroubleCode6, value); }
        /// <summary>
        /// Checked on its own by HasTroubleMessage; ApplyTroubleCodes overwrites it on every call.
        /// </summary>
        public string TroubleMessage { get => m_TroubleMessage; set => Set(ref m_TroubleMessage, value); }
        public string DeviceID { get => m_DeviceID; set => Set(ref m_DeviceID, value); }

        /// <summary>
        /// The Bluetooth MAC address of a meter read directly (Gen5); shown above its read button.
        /// </summary>
        public string MacAddress { get => m_MacAddress; set => Set(ref m_MacAddress, value); }
        public string ChangedWandDeviceId { get => m_ChangedWandDeviceId; set => Set(ref m_ChangedWandDeviceId, value); }
        public string RateID { get => m_RateID; set => Set(ref m_RateID, value); }
        public string P4UtilityTypeReadIndicator { get => m_P4UtilityTypeReadIndicator; set => Set(ref m_P4UtilityTypeReadIndicator, value); }
        public string DataCollectorID { get => m_DataCollectorID; set => Set(ref m_DataCollectorID, value); }
        public string DataCollectorUserID { get => m_DataCollectorUserID; set => Set(ref m_DataCollectorUserID, value); }

        /// <summary>
        /// The alerts raised on this reading, as stored text (read by the list query as ListOfAlerts).
        /// </summary>
        public string Alerts { get => m_Alerts; set => Set(ref m_Alerts, value); }

        public uint EndpointId { get => m_EndpointId; set => Set(ref m_EndpointId, value); }

        /// <summary>
        /// The endpoint type as stored (TypeOfEndpoint reads and writes through it).
        /// </summary>
        public int TypeOfEndpointDB { get => m_TypeOfEndpointDB; set => Set(ref m_TypeOfEndpointDB, value); }
        public byte? ExtendedEndpointTypeReceived { get => m_ExtendedEndpointTypeReceived; set => Set(ref m_ExtendedEndpointTypeReceived, value); }
        public PacketType RfPacketType { get => m_RfPacketType; set => Set(ref m_RfPacketType, value); }
        public int CarrierFrequency { get => m_CarrierFrequency; set => Set(ref m_CarrierFrequency, value); }
        public WakeupToneType WakeupTone { get => m_WakeupTone; set => Set(ref m_WakeupTone, value); }
        public bool IsMultiOutput { get => m_IsMultiOutput; set => Set(ref m_IsMultiOutput, value); }
        public FCSDeviceClass DeviceClass { get => m_DeviceClass; set => Set(ref m_DeviceClass, value); }

        /// <summary>
        /// Order in which the reader processed the session; 0 until it is read.
        /// </summary>
        public int ReadOrder { get => m_ReadOrder; set => Set(ref m_ReadOrder, value); }
        /// <summary>
        /// ProcessedOrder, SequenceNumber and GalrivanSequenceNumber are separate orderings;
        /// nothing in this class ties them to ReadOrder.
        /// </summary>
        public int ProcessedOrder { get => m_ProcessedOrder; set => Set(ref m_ProcessedOrder, value); }
        public int SequenceNumber { get => m_SequenceNumber; set => Set(ref m_SequenceNumber, value); }
        public int GalrivanSequenceNumber { get => m_GalrivanSequenceNumber; set => Set(ref m_GalrivanSequenceNumber, value); }
        /// <summary>
        /// NumberDials and NumberDecimals are plain ints; no range is checked here.
        /// </summary>
        public int NumberDials { get => m_NumberDials; set => Set(ref m_NumberDials, value); }
        public int NumberDecimals { get => m_NumberDecimals; set => Set(ref m_NumberDecimals, value); }
        public int ConsecutiveEstimates { get => m_ConsecutiveEstimates; set => Set(ref m_ConsecutiveEstimates, value); }
        public double ConstantMultiplier { get => m_ConstantMultiplier; set => Set(ref m_ConstantMultiplier, value); }
        public long Hi1 { get => m_Hi1; set => Set(ref m_Hi1, value); }
        public long Hi2 { get => m_Hi2; set => Set(ref m_Hi2, value); }
        public long Low1 { get => m_Low1; set => Set(ref m_Low1, value); }
        public long Low2 { get => m_Low2; set => Set(ref m_Low2, value); }
        public long? PreviousRead { get => m_PreviousRead; set => Set(ref m_PreviousRead, value); }
        public long PreviousConsumption { get => m_PreviousConsumption; set => Set(ref m_PreviousConsumption, value); }
        public DateTime PreviousReadDateTime { get => m_PreviousReadDateTime; set => Set(ref m_PreviousReadDateTime, value); }
        public long NegativeDialCreep { get => m_NegativeDialCreep; set => Set(ref m_NegativeDialCreep, value); }
        public int Tamper1 { get => m_Tamper1; set => Set(ref m_Tamper1, value); }
        public int Tamper2 { get => m_Tamper2; set => Set(ref m_Tamper2, value); }
        public int PreviousTamper1 { get => m_PreviousTamper1; set => Set(ref m_PreviousTamper1, value); }
        public int PreviousTamper2 { get => m_PreviousTamper2; set => Set(ref m_PreviousTamper2, value); }
        /// <summary>
        /// HasTamper is a stored flag in its own right; nothing here derives it from the tamper
        /// counts.
        /// </summary>
        public bool HasTamper { get => m_HasTamper; set => Set(ref m_HasTamper, value); }
        public bool NotifyOnTamperDetection { get => m_NotifyOnTamperDetection; set => Set(ref m_NotifyOnTamperDetection, value); }
        public int WandCorruptionInd { get => m_WandCorruptionInd; set => Set(ref m_WandCorruptionInd, value); }
        public int ReadAttempts { get => m_ReadAttempts; set => Set(ref m_ReadAttempts, value); }
        public int ReadClearCount { get => m_ReadClearCount; set => Set(ref m_ReadClearCount, value); }
        public int CurrentValidationFailureCount { get => m_CurrentValidationFailureCount; set => Set(ref m_CurrentValidationFailureCount, value); }
        public int? BadReadCount { get => m_BadReadCount; set => Set(ref m_BadReadCount, value); }
        public int? EndpointResponseCount { get => m_EndpointResponseCount; set => Set(ref m_EndpointResponseCount, value); }
        public int? SuccessfulCommandCount { get => m_SuccessfulCommandCount; set => Set(ref m_SuccessfulCommandCount, value); }
        public int? TotalCommandRequestsCount { get => m_TotalCommandRequestsCount; set => Set(ref m_TotalCommandRequestsCount, value); }
        public int NumberOfAdvancedAMR { get => m_NumberOfAdvancedAMR; set => Set(ref m_NumberOfAdvancedAMR, value); }
        public bool ManualPromptFlag { get => m_ManualPromptFlag; set => Set(ref m_ManualPromptFlag, value); }
        public bool IsReEntry { get => m_IsReEntry; set => Set(ref m_IsReEntry, value); }
        public bool ReadManuallyFlagForAlert { get => m_ReadManuallyFlagForAlert; set => Set(ref m_ReadManuallyFlagForAlert, value); }

        /// <summary>
        /// Set when a demand reset has to be checked; the upload copy clears it.
        /// </summary>
        public bool ResetCheckReq { get => m_ResetCheckReq; set => Set(ref m_ResetCheckReq, value); }
        public bool CustomerSupplied { get => m_CustomerSupplied; set => Set(ref m_CustomerSupplied, value); }
        public bool UsedSpecCharOnMtrNumVerify { get => m_UsedSpecCharOnMtrNumVerify; set => Set(ref m_UsedSpecCharOnMtrNumVerify, value); }
        /// <summary>
        /// Add and Update are two separate flags; nothing in this class makes them exclusive.
        /// </summary>
        public bool IsChangeMeterSessionDataAdd { get => m_IsChangeMeterSessionDataAdd; set => Set(ref m_IsChangeMeterSessionDataAdd, value); }
        public bool IsChangeMeterSessionDataUpdate { get => m_IsChangeMeterSessionDataUpdate; set => Set(ref m_IsChangeMeterSessionDataUpdate, value); }
        /// <summary>
        /// Three states: null (unset), true and false.
        /// </summary>
        public bool? OverrideOpticalProbeToManual { get => m_OverrideOpticalProbeToManual; set => Set(ref m_OverrideOpticalProbeToManual, value); }

        /// <summary>
        /// UTC ticks of the read time (the stored column behind ReadDateTime); 0 while unread.
        /// </summary>
        public long ReadDateTimeTicks { get => m_ReadDateTimeTicks; set => Set(ref m_ReadDateTimeTicks, value); }
        /// <summary>
        /// The coordinates are nullable, so a read without a position stays distinct from 0,0.
        /// </summary>
        public double? ReadLatitude { get => m_ReadLatitude; set => Set(ref m_ReadLatitude, value); }
        public double? ReadLongitude { get => m_ReadLongitude; set => Set(ref m_ReadLongitude, value); }
        public TimeSpan ElapsedTime { get => m_ElapsedTime; set => Set(ref m_ElapsedTime, value); }
        #endregion

        #region Not stored
        /// <summary>
        /// Wraps ReadDateTimeTicks; null while the session holds no read time.
        /// </summary>
        [Ignore]
        public DateTimeOffset? ReadDateTime
        {
            // Stored ticks are read as UTC with a zero offset. A value of 0, or any negative
            // value, gives null.
            get => ReadDateTimeTicks > 0 ? new DateTimeOffset(ReadDateTimeTicks, TimeSpan.Zero) : (DateTimeOffset?)null;
            // UtcTicks drops the offset. For example, setting 10:00 at +02:00 stores the ticks of
            // 08:00 UTC, and the getter then returns 08:00 +00:00. Setting null stores 0.
            set => ReadDateTimeTicks = value.HasValue ? value.Value.UtcTicks : 0;
        }

        /// <summary>
        /// The child rows below start empty: the two-way response processors add the rows of a new
        /// reply here (AdvancedAMRReads holds its interval reads) for the caller to store.
        /// </summary>
        [Ignore]
        public List<AdvancedAMRRead> AdvancedAMRReads { get => m_AdvancedAMRReads ?? (m_AdvancedAMRReads = new List<AdvancedAMRRead>()); set => m_AdvancedAMRReads = value; }
        /// <summary>
        /// Same lazy pattern as AdvancedAMRReads: assigning null is allowed, and the next get
        /// returns a new empty list.
        /// </summary>
        [Ignore]
        public List<DemandResult> DemandResults { get => m_DemandResults ?? (m_DemandResults = new List<DemandResult>()); set => m_DemandResults = value; }
        [Ignore]
        public List<EndpointEventLog> EndpointEventLogs { get => m_EndpointEventLogs ?? (m_EndpointEventLogs = new List<EndpointEventLog>()); set => m_EndpointEventLogs = value; }
        [Ignore]
        public List<LeakSensorOutput> LeakSensorOutputs { get => m_LeakSensorOutputs ?? (m_LeakSensorOutputs = new List<LeakSensorOutput>()); set => m_LeakSensorOutputs = value; }
        [Ignore]
        public List<LeakSensorOutputReading> LeakSensorOutputReadings { get => m_LeakSensorOutputReadings ?? (m_LeakSensorOutputReadings = new List<LeakSensorOutputReading>()); set => m_LeakSensorOutputReadings = value; }
        /// <summary>
        /// SQLite-net ignores these lists, so loading a session never fills them; on a session read
        /// back from the database they are empty until something adds rows.
        /// </summary>
        [Ignore]
        public List<TOUEnergyRead> TOUEnergyReads { get => m_TOUEnergyReads ?? (m_TOUEnergyReads = new List<TOUEnergyRead>()); set => m_TOUEnergyReads = value; }
        [Ignore]
        public List<TotalDemandResult> TotalDemandResults { get => m_TotalDemandResults ?? (m_TotalDemandResults = new List<TotalDemandResult>()); set => m_TotalDemandResults = value; }
        [Ignore]
        public List<TotalEnergyRead> TotalEnergyReads { get => m_TotalEnergyReads ?? (m_TotalEnergyReads = new List<TotalEnergyRead>()); set => m_TotalEnergyReads = value; }

        /// <summary>
        /// True while the session is not read yet (ReadCode still Missed).
        /// </summary>
        [Ignore]
        public bool IsMSINotProcessed => ReadCode == ReadCodeType.Missed;

        /// <summary>
        /// Like IsMSINotProcessed, this is recomputed from ReadCode on every get and never stored.
        /// </summary>
        [Ignore]
        public bool IsSkipped => ReadCode == ReadCodeType.Skipped;

        /// <summary>
        /// A meter the reader may pass by: it is done with Enter (a pass-by read) instead of a reading.
        /// </summary>
        [Ignore]
        public bool IsPassby => ReadPriority == ReadPriorityType.PassBy;

        /// <summary>
        /// The prompt shown with the read (e.g. Water, kWh), as the meter session view model gives it.
        /// </summary>
        [Ignore]
        public string ReadPrompt => Prompt;

        /// <summary>
        /// "Skipped: ", the skip code, a space and the code's translation; empty unless skipped.
        /// </summary>
        [Ignore]
        public string SkipReasonMsg => IsSkipped ? "Skipped: " + SkipCode + " " + m_Repository?.CodesCache.TranslateSkipCode(SkipCode) : string.Empty;

        /// <summary>
        /// True when any of the six slots holds a non-empty code; both null and empty count as no
        /// code.
        /// </summary>
        [Ignore]
        public bool HasTroubleCode => TroubleCodes.Any(code => !string.IsNullOrEmpty(code));

        /// <summary>
        /// Independent of HasTroubleCode: a message with no codes still counts.
        /// </summary>
        [Ignore]
        public bool HasTroubleMessage => !string.IsNullOrEmpty(TroubleMessage);

        /// <summary>
        /// A read whose validation did not pass (any condition other than None).
        /// </summary>
        [Ignore]
        public bool HasFailedReadCondition => ReadCondition != ReadConditionType.None;

        /// <summary>
        /// AdvancedAMRs calls the repository on every get and caches nothing, so each check here
        /// fetches the list again. With no repository it sees an empty list, and every check is
        /// false. This check is true for any required command, whether answered or not.
        /// </summary>
        [Ignore]
        public bool HasRequiredAdvancedAMR => AdvancedAMRs.Any(a => a.RequiredFlag);

        /// <summary>
        /// A required two-way command still without a response.
        /// </summary>
        [Ignore]
        public bool HasOutstandingRequiredAdvancedAMRs => AdvancedAMRs.Any(a => a.RequiredFlag && a.ResponseCommandType == AdvancedAMRCommandIdType.NoResponse);

        /// <summary>
        /// A required energy or demand (extended) command still without a response.
        /// </summary>
        [Ignore]
        public bool HasOutstandingExtendedAMRs => AdvancedAMRs.Any(a => a.RequiredFlag && a.ResponseCommandType == AdvancedAMRCommandIdType.NoResponse
            && (a.RequestType == AdvancedAMRRequestTypes.ReadEnergyData || a.RequestType == AdvancedAMRRequestTypes.ReadDemand || a.RequestType == AdvancedAMRRequestTypes.ReadPreviousDemand));

        /// <summary>
        /// A required two-way command that was answered with a failure.
        /// </summary>
        [Ignore]
        public bool HasAnyFailedRequiredAamr => AdvancedAMRs.Any(a => a.RequiredFlag && a.ResponseCommandType != AdvancedAMRCommandIdType.NoResponse && a.StatusCode == AdvAMRStatusCode.Failure);

        /// <summary>
        /// True for any connect command, required or not, answered or not.
        /// </summary>
        [Ignore]
        public bool HasConnectAmr => AdvancedAMRs.Any(a => a.RequestType == AdvancedAMRRequestTypes.Connect);

        /// <summary>
        /// True for any disconnect command, required or not, answered or not.
        /// </summary>
        [Ignore]
        public bool HasDisconnectAmr => AdvancedAMRs.Any(a => a.RequestType == AdvancedAMRRequestTypes.Disconnect);

        /// <summary>
        /// A service-switch command (connect or disconnect) answered without a consumption read.
        /// </summary>
        [Ignore]
        public bool HasSAWithoutConsumption => AdvancedAMRs.Any(a => (a.RequestType == AdvancedAMRRequestTypes.Connect || a.RequestType == AdvancedAMRRequestTypes.Disconnect)
            && a.ResponseCommandType != AdvancedAMRCommandIdType.NoResponse && string.IsNullOrEmpty(a.RawRead));

        /// <summary>
        /// The session's two-way requests, as stored.
        /// </summary>
        private List<MeterSessionAdvancedAMR> AdvancedAMRs => m_Repository?.GetMeterSessionAdvancedAMRByMeterSessionId(Id) ?? new List<MeterSessionAdvancedAMR>();

        /// <summary>
        /// Built fresh on each get, in slot order 1 to 6.
        /// </summary>
        private IEnumerable<string> TroubleCodes => new[] { TroubleCode1, TroubleCode2, TroubleCode3, TroubleCode4, TroubleCode5, TroubleCode6 };
        #endregion

        #region Methods
        /// <summary>
        /// ReadPriority holds one enum value, so a session is at most one of Must, Force and
        /// PassBy.
        /// </summary>
        public bool IsMustRead()
        {
            return ReadPriority == ReadPriorityType.Must;
        }

        public bool IsForcedRead()
        {
            return ReadPriority == ReadPriorityType.Force;
        }

        /// <summary>
        /// Puts the given codes into TroubleCode1..6 by position (as the meter-session view does);
        /// codes past the sixth are ignored and slots past the codes given keep their values.
        /// </summary>
        public void ApplyTroubleCodes(IList<string> codes, string message)
        {
            // Replaced on every call, even with null, whatever the number of codes.
            TroubleMessage = message;
            // Example: eight codes fill slots 1 to 6 and drop the last two, while two codes set
            // slots 1 and 2 and leave 3 to 6 as they were. A null list throws on Count.
            if (codes.Count > 0) TroubleCode1 = codes[0];
            if (codes.Count > 1) TroubleCode2 = codes[1];
            if (codes.Count > 2) TroubleCode3 = codes[2];
            if (codes.Count > 3) TroubleCode4 = codes[3];
            if (codes.Count > 4) TroubleCode5 = codes[4];
            if (codes.Count > 5) TroubleCode6 = codes[5];
        }

        /// <summary>
        /// Writes the session to the database.
        /// </summary>
        public void Save()
        {
            // The repository is used directly here, so the session must have one attached before
            // Save is called.
            m_Repository.UpdateMeterSession(this);
        }

        /// <summary>
        /// Tells the bound views to read every property again, without changing any value.
        /// </summary>
        public void Refresh()
        {
            // Nothing is written to the database, so changed values still need Save.
            RaisePropertyChanged(string.Empty);
        }
        #endregion
    }
}
