/*
 * Declares three enumerations for advanced AMR exchanges: integer ids for commands, responses and
 * warnings, the channel a request addresses, and the request types. The id enum and the
 * request-type enum are numbered independently, so from 5 upward the same integer often names a
 * different operation in each. Request types and channels attach Display descriptions from
 * System.ComponentModel.DataAnnotations, and most request types also carry an EnumVisible mark.
 */
#region NameSpaces
using Galrivan.Mobile.Common.Attributes;
using System.ComponentModel.DataAnnotations;
#endregion

namespace Galrivan.Mobile.Common.Enumerations
{
    /// <summary>
    /// Values fall in three bands: commands 0 to 47, responses 101 to 120 and warnings 996 to 999,
    /// so the band alone tells which group an id belongs to. Commands skip 8, 9, 13 to 15 and 20 to
    /// 46, and responses skip 105 and 107 to 110; casting one of those integers gives a value with
    /// no member name.
    /// </summary>
    public enum AdvancedAMRCommandIdType
    {
        // For all of these enums see STAR 6.9.3 Read Advanced AMR Data section for definitions
        // Some of the old enums have been deprecated but left for backward compatibility

        // Command Ids
        NoResponse = 0,
        /// <summary>
        /// Values 0 to 4 line up with AdvancedAMRRequestTypes (NoResponse/None, MIMO/MIMO,
        /// TwentyFourHour/TwentyFourHourlyReads, FortyDay/FortyDaysSpecifiedTime,
        /// TableRead/FullTableRead). From 5 on they part: 5 is Disconnect here and EventLog there,
        /// and KeyExchange is 17 here but 14 there, so a cast between the two enums only keeps its
        /// meaning up to 4.
        /// </summary>
        MIMO = 1,
        TwentyFourHour = 2,
        FortyDay = 3,
        TableRead = 4,
        Disconnect = 5,
        Connect = 6,
        SwitchStatus = 7,
        ExtendedMIMO = 10,
        LeakSensor = 11,
        TamperLog = 12,
        DemandResets = 16,
        KeyExchange = 17,
        OpenWayModeSwitch = 18,
        SecureEventLog = 19,
        /// <summary>
        /// 47 is PowerControl in AdvancedAMRRequestTypes, while the ReadImmediate request there is
        /// 16.
        /// </summary>
        ReadImmediateResponse = 47,

        // Response Ids
        PassFail = 101,
        UnsupportedCommand = 102,
        SecurePassFail = 103,
        UnauthenticatedSecure = 104,
        DailyCPResponse = 106,
        ResetDemandTotalEnergy = 111,
        ResetDemandTOUEnergy = 112,
        ReadTotalEnergy = 113,
        ReadTOUEnergy = 114,
        ReadTotalDemandPrevious = 115,
        ReadTotalDemandCurrent = 116,
        ReadTOUDemandPrevious = 117,
        ReadTOUDemandCurrent = 118,
        ReadRegisterData = 119,
        /// <summary>
        /// The 100W endpoint event log (sixteen events with their times).
        /// </summary>
        EventLog100W = 120,

        // Warnings
        NoLeakSensorAttached = 996,
        NoEventsAvailable = 997,
        NoLeakSensorReadings = 998,
        ConsumptionReadingNotAvail = 999,
    }

    /// <summary>
    /// Starts at 1 with no member for 0, so default(AdvancedAMRRequestChannel), which is 0, is
    /// neither channel.
    /// </summary>
    public enum AdvancedAMRRequestChannel
    {
        [Display(Description = "Enum_AdvancedAMRRequestChannel_Channel1")]
        Channel1 = 1,
        [Display(Description = "Enum_AdvancedAMRRequestChannel_Channel2")]
        Channel2 = 2
    }

    /// <summary>
    /// Values are explicit and leave 21 to 28, 40 and 41 unused, so the 42 members top out at 51.
    /// Neither the member count nor the highest value can stand in for the other, and the values
    /// cannot serve as a dense array index.
    /// </summary>
    public enum AdvancedAMRRequestTypes
    {
        [Display(Description = "None")]
        None = 0,
        /// <summary>
        /// Descriptions here take the form Enum_AdvancedAMRRequestTypes_ plus a name that is
        /// usually, but not always, the member's own (GenXLoadProfile carries
        /// ...GenXReadLoadProfile), so search for a member's string rather than build it.
        /// </summary>
        [Display(Description = "Enum_AdvancedAMRRequestTypes_MIMO")]
        MIMO = 1,
        [Display(Description = "Enum_AdvancedAMRRequestTypes_TwentyFourHourlyReads")]
        TwentyFourHourlyReads = 2,
        [Display(Description = "Enum_AdvancedAMRRequestTypes_FortyDaysSpecifiedTime")]
        FortyDaysSpecifiedTime = 3,
        [Display(Description = "Enum_AdvancedAMRRequestTypes_FullTableRead")]
        FullTableRead = 4,
        /// <summary>
        /// Every member from EventLog (5) to the end carries EnumVisible with IsHidden = true; None
        /// through FullTableRead (0 to 4) are the only members without it.
        /// </summary>
        [EnumVisible(IsHidden = true)]
        [Display(Description = "Enum_AdvancedAMRRequestTypes_EventLog")]
        EventLog = 5,
        [EnumVisible(IsHidden = true)]
        [Display(Description = "Enum_AdvancedAMRRequestTypes_LeakSensor")]
        LeakSensor = 6,
        [EnumVisible(IsHidden = true)]
        [Display(Description = "Enum_AdvancedAMRRequestTypes_TampersAndStatus")]
        TampersAndStatus = 7,
        [EnumVisible(IsHidden = true)]
        [Display(Description = "Enum_AdvancedAMRRequestTypes_Reflex")]
        Reflex = 8,
        [EnumVisible(IsHidden = true)]
        [Display(Description = "Enum_AdvancedAMRRequestTypes_ResetDemand")]
        ResetDemand = 9,
        [EnumVisible(IsHidden = true)]
        [Display(Description = "Enum_AdvancedAMRRequestTypes_ReadDemand")]
        ReadDemand = 10,
        [EnumVisible(IsHidden = true)]
        [Display(Description = "Enum_AdvancedAMRRequestTypes_Disconnect")]
        Disconnect = 11,
        [EnumVisible(IsHidden = true)]
        [Display(Description = "Enum_AdvancedAMRRequestTypes_Connect")]
        Connect = 12,
        [EnumVisible(IsHidden = true)]
        [Display(Description = "Enum_AdvancedAMRRequestTypes_Reconfiguration")]
        Reconfiguration = 13,
        [EnumVisible(IsHidden = true)]
        [Display(Description = "Enum_AdvancedAMRRequestTypes_KeyExchange")]
        KeyExchange = 14,
        [EnumVisible(IsHidden = true)]
        [Display(Description = "Enum_AdvancedAMRRequestTypes_ReadPreviousDemand")]
        ReadPreviousDemand = 15,
        [EnumVisible(IsHidden = true)]
        [Display(Description = "Enum_AdvancedAMRRequestTypes_ReadImmediate")]
        ReadImmediate = 16,
        [EnumVisible(IsHidden = true)]
        [Display(Description = "Enum_AdvancedAMRRequestTypes_TwentyDailyReads")]
        TwentyDailyReads = 17,
        [EnumVisible(IsHidden = true)]
        [Display(Description = "Enum_AdvancedAMRRequestTypes_PreviousTwentyDailyReads")]
        PreviousTwentyDailyReads = 18,
        [EnumVisible(IsHidden = true)]
        [Display(Description = "Enum_AdvancedAMRRequestTypes_TimeSyncServiceSwitch")]
        TimeSyncServiceSwitch = 19,
        [EnumVisible(IsHidden = true)]
        [Display(Description = "Enum_AdvancedAMRRequestTypes_LinkedChannels")]
        LinkedChannels = 20,
        [EnumVisible(IsHidden = true)]
        [Display(Description = "Enum_AdvancedAMRRequestTypes_TimeSync")]
        TimeSync = 29,
        [EnumVisible(IsHidden = true)]
        [Display(Description = "Enum_AdvancedAMRRequestTypes_ReadEnergyData")]
        ReadEnergyData = 30,
        [EnumVisible(IsHidden = true)]
        [Display(Description = "Enum_AdvancedAMRRequestTypes_ReadMiscellaneousRegisterData")]
        ReadMiscellaneousRegisterData = 31,
        [EnumVisible(IsHidden = true)]
        TOUCalendarUpdate = 32,
        [EnumVisible(IsHidden = true)]
        [Display(Description = "Enum_AdvancedAMRRequestTypes_SignedAuthorization")]
        SignedAuthorization = 33,
        [EnumVisible(IsHidden = true)]
        [Display(Description = "Enum_AdvancedAMRRequestTypes_GenXReadLoadProfile")]
        GenXLoadProfile = 34,
        [EnumVisible(IsHidden = true)]
        [Display(Description = "Enum_AdvancedAMRRequestTypes_GenXSelfRead")]
        GenXSelfRead = 35,
        [EnumVisible(IsHidden = true)]
        [Display(Description = "Enum_AdvancedAMRRequestTypes_GenXTimeSync")]
        GenXTimeSync = 36,
        [EnumVisible(IsHidden = true)]
        [Display(Description = "Enum_AdvancedAMRRequestTypes_GenXDemandReadReset")]
        GenXDemandReadReset = 37,
        [EnumVisible(IsHidden = true)]
        [Display(Description = "Enum_AdvancedAMRRequestTypes_GenXKVARH")]
        GenXKVARH = 38,
        [EnumVisible(IsHidden = true)]
        [Display(Description = "Enum_AdvancedAMRRequestTypes_GenXEventReading")]
        GenXEventReading = 39,
        [EnumVisible(IsHidden = true)]
        [Display(Description = "Enum_AdvancedAMRRequestTypes_GenXReadLoadProfileLP2")]
        GenXLP2Reading = 42,//  Read Gen X load profile with Load Profile 2 (XML file reading with LP2 = Load Profile 3) 
        [EnumVisible(IsHidden = true)]
        [Display(Description = "Enum_AdvancedAMRRequestTypes_GenXReadLoadProfileLP3")]
        GenXLP3Reading = 43,// Read Gen X load Profile with Load Profile 3 (XML file reading with LP3 = Load Profile 4)
        [EnumVisible(IsHidden = true)]
        [Display(Description = "Enum_AdvancedAMRRequestTypes_SetHighFlowThreshold")]
        SetHighFlowThreshold = 44,
        /// <summary>
        /// A service switch request; its sub-command (RequestSubCommand) tells disconnect from
        /// connect.
        /// </summary>
        [EnumVisible(IsHidden = true)]
        AdvAMRDisconnectConnect = 45,
        [EnumVisible(IsHidden = true)]
        IntervalReadRequest = 46,
        [EnumVisible(IsHidden = true)]
        PowerControl = 47,
        [EnumVisible(IsHidden = true)]
        ExtendedEndpoint = 48,
        [EnumVisible(IsHidden = true)]
        GGRDStatus = 49,
        /// <summary>
        /// Requests whose time (27-day assignment data) or date and time (also pre-assignment set
        /// data) are not chosen on the new service read screen.
        /// </summary>
        [EnumVisible(IsHidden = true)]
        GetData27DayAssignmentData = 50,
        [EnumVisible(IsHidden = true)]
        GetPreAssignmentSetData = 51,
    }
}
