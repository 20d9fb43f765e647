/*
 * Names every data-collector parameter in one implicitly numbered enum, grouped by prefixes such
 * as WalkByReading_, AuditOptions_ and OpticalProbe_, with values running from 0 to 116. Because
 * each value is its position in the list, inserting, removing or reordering a member renumbers
 * every member after it.
 */
namespace Galrivan.Mobile.Common.Enumerations
{
    public enum DataCollectorParameterNames
    {
        /// <summary>
        /// Only this member has an explicit value; the rest count up from it one per member, and
        /// blank lines and comments do not affect the count.
        /// </summary>
        WalkByReading_PostDataForType15 = 0,
        WalkByReading_ShowFailedValidations,
        WalkByReading_ZKeyModeIndicator,
        WalkByReading_MarketType,
        WalkByReading_FSU_NetworkID,
        WalkByReading_FSU_StartWord,
        WalkByReading_FSU_NumberOfDaysLoadProfileToRead,

        /// <summary>
        /// AuditOptions_ members take 7 to 18; the WalkByReading_ group before them ends at 6.
        /// </summary>
        AuditOptions_ShowHiLoMsgOnValidationFailure,
        AuditOptions_UseHi2WhenHi1EqualsHi2,
        AuditOptions_UseLo2WhenLo1EqualsLo2,
        AuditOptions_EnableNoUsageWhenLoSetToZero,
        AuditOptions_ReadDigitCheckFlag,
        AuditOptions_RetryLockoutCountPerAcc,
        AuditOptions_DateFormat,
        AuditOptions_TimeFormat,
        AuditOptions_TimeEntryDeadBand,
        AuditOptions_AllowXMeterNumberOnVerify,
        AuditOptions_NumberOfMeterDigitsCheckedOnVerify,
        AuditOptions_OpticalProbeNumberOfMeterDigits,

        /// <summary>
        /// SignOnSignOff_ members take 19 to 29; the member at 28 starts with SingOnSignOff_
        /// instead, so matching on the SignOnSignOff_ prefix skips it.
        /// </summary>
        SignOnSignOff_ReaderPasswordVerification,
        SignOnSignOff_MinPasswordLength,
        SignOnSignOff_ScheduledReadDateValidation,
        SignOnSignOff_EnableEquipmentCheck,
        SignOnSignOff_CompleteRouteProcessing,
        SignOnSignOff_EnableResequenceRequest,
        SignOnSignOff_ProcessMissedWalkByReads,
        SignOnSignOff_AllowCompleteRouteProcessingWithMissed,
        SignOnSignOff_MaxPercentValidationFailure,
        SingOnSignOff_RequestVehicleInput,
        SignOnSignOff_ForceOdometerInput,

        /// <summary>
        /// HHCGen_ members here take 30 to 43; one more HHCGen_ member sits later at 101, outside
        /// this run.
        /// </summary>
        HHCGen_ClearReadWarning,
        HHCGen_AutoZeroFillRead,
        HHCGen_BackupRetainDays,
        HHCGen_PromptForGPSCapture,
        HHCGen_PromptGPSBeforeAfterReadingIndicator,
        HHCGen_EnableGPSLogging,
        HHCGen_GPSLoggingInterval,
        HHCGen_ComplexPasswordLevel,
        HHCGen_ScreenLockoutTimeout,
        HHCGen_ShowRouteQuitConfirmationScreen,
        HHCGen_AllowDuplicateResequenceNumbers,
        HHCGen_ElapsedTimeForClearReads,
        HHCGen_DefaultYesNoSystemSurveyResponseToExpected,
        HHCGen_AllowA_Z0_9ForRouteSurveyResponse,

        /// <summary>
        /// WandReads_ members take 44 to 50.
        /// </summary>
        WandReads_AllowDeviceIDMismatchAfterFailure,
        WandReads_AllowProbeInitiatedReads,
        WandReads_AllowRouteSearchAfterDeviceIDMismatch,
        WandReads_AllowTruncateReadingDigits,
        WandReads_AutoTruncateMostLeastSignificantDigits,
        WandReads_AutoTruncateNumberOfReadingDigits,
        WandReads_NumberOfWandMeterDigitsCheckOnMismatch,

        /// <summary>
        /// NewService_ members take 51 to 66.
        /// </summary>
        NewService_CollectDatalogReads,
        NewService_DefaultDatalogDayOffset,
        NewService_DefaultDatalogTimeOfDay,
        NewService_DefaultDatalogRequestType,
        NewService_UseRIL,
        NewService_CollectConstantMuliplier,
        NewService_CollectCustomerMessage,
        NewService_CollectCustomerAdditionalInfo,
        NewService_CollectMeterMessage,
        NewService_CollectMeterAdditionalInfo,
        NewService_CollectGPSCoordinates,       // have a separate setting for new service even though GPS is already prompted for too
        NewService_DefaultNumDials,
        NewService_DefaultNumDecimals,
        NewService_DefaultMeterCategory,
        NewService_DefaultMeterType,
        NewService_DefaultReadType,

        /// <summary>
        /// AdditionalInfo_ takes 67 to 97: six counts and lengths (67 to 72), then four entries
        /// each (all-update flag, length, start position, description) for three customer and three
        /// meter info fields (73 to 96), then the sequence-number digit count at 97.
        /// </summary>
        AdditionalInfo_MeterMsgLength,
        AdditionalInfo_CustomerMsgLength,
        AdditionalInfo_TroubleMsgLength,
        AdditionalInfo_NumOfTroubleCodes,
        AdditionalInfo_NumOfReadInstructionCodes,
        AdditionalInfo_NumOfMeterLocationCodes,
        AdditionalInfo_AllUpdateCustomerInfoField1,
        AdditionalInfo_LengthOfCustomerInfoField1,
        AdditionalInfo_StartPositionCustomerInfoField1,
        AdditionalInfo_TextDescriptionCustomerInfoField1,
        AdditionalInfo_AllUpdateCustomerInfoField2,
        AdditionalInfo_LengthOfCustomerInfoField2,
        AdditionalInfo_StartPositionCustomerInfoField2,
        AdditionalInfo_TextDescriptionCustomerInfoField2,
        AdditionalInfo_AllUpdateCustomerInfoField3,
        AdditionalInfo_LengthOfCustomerInfoField3,
        AdditionalInfo_StartPositionCustomerInfoField3,
        AdditionalInfo_TextDescriptionCustomerInfoField3,
        AdditionalInfo_AllUpdateMeterInfoField1,
        AdditionalInfo_LengthOfMeterInfoField1,
        AdditionalInfo_StartPositionMeterInfoField1,
        AdditionalInfo_TextDescriptionMeterInfoField1,
        AdditionalInfo_AllUpdateMeterInfoField2,
        AdditionalInfo_LengthOfMeterInfoField2,
        AdditionalInfo_StartPositionMeterInfoField2,
        AdditionalInfo_TextDescriptionMeterInfoField2,
        AdditionalInfo_AllUpdateMeterInfoField3,
        AdditionalInfo_LengthOfMeterInfoField3,
        AdditionalInfo_StartPositionMeterInfoField3,
        AdditionalInfo_TextDescriptionMeterInfoField3,
        AdditionalInfo_NumOfDigitsInUtilitySeqNum,

        /// <summary>
        /// Photos_ members take 98 to 100.
        /// </summary>
        Photos_MaximumPhotosPerMeter,
        Photos_PhotoSize,
        Photos_PromptForAllMeters,

        /// <summary>
        /// This member is 101, after the Photos_ group rather than with the HHCGen_ run at 30 to
        /// 43; moving it into that run would shift every value from 44 onward.
        /// </summary>
        HHCGen_MobileBackgroundSyncInterval,

        /// <summary>
        /// OpticalProbe_ members take 102 to 115; BoolAllowEnterLocation follows at 116, the
        /// highest value, with no group prefix.
        /// </summary>
        OpticalProbe_DefaultTIMType,
        OpticalProbe_Hemisphere,
        OpticalProbe_TIMMessageLevel,
        OpticalProbe_AutoTimeSetFlag,
        OpticalProbe_AllowDeviceIDSearch,
        OpticalProbe_TimeToleranceForOpticalTimeReset,
        OpticalProbe_MaximumTimeToleranceForOpticalTimeReset,
        OpticalProbe_DaysOrAllReadOfIDRData,
        OpticalProbe_DR87MeterIDAdjustFlag,
        OpticalProbe_ResetDemandAfterTOUDecodeFlag,
        OpticalProbe_AllowDeviceIDMismatchAfterFailureFlag,
        OpticalProbe_WKeyReadingTypeIndicator,
        OpticalProbe_NSMeterIDInRecIdFlag,
        OpticalProbe_NSSRDSTFlag,
        /// <summary>Whether a lost meter's location may be assigned from the GPS (endpoint tracking).</summary>
        BoolAllowEnterLocation
    }
}
