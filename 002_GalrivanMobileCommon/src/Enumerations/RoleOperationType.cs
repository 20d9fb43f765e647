/*
 * Operations that role authorization applies to, each with an explicit number. Values start at 1,
 * not 0, and skip 4, 9 and 20. As a result default(RoleOperationType) is 0, which names no
 * operation, and a skipped number matches no member.
 */
namespace Galrivan.Mobile.Common.Enumerations
{
    public enum RoleOperationType
    {
        /// <summary>
        /// Every member sets its number explicitly, so a new member needs a number not already
        /// taken, and existing numbers stay fixed when members are added or reordered.
        /// </summary>
        OverrideMaxReadValidationFailure = 1,
        OverrideNoMissedRead = 2,
        SetMeterReadDirection = 3,
        ExitToDesktop = 5,
        ConfigurationMenuAccess = 6,
        SetSystemDateTime = 7,
        OverrideReadReentryLockout = 8,
        AllowToRequestReadOrderReSequence = 10,
        EnableEditCustomerAdditionalInformation = 11,
        EnableChangeMeter = 12,
        EnableEditCustomerMessage = 13,
        EnableEditMeterMessage = 14,
        EnableEditMeterInformation = 15,
        EnableEditCustomerInformation = 16,
        EnableChangeReadResquencing = 17,
        EnableCreateNewService = 18,
        EnableEditMeterLocationAndReadInstructionCodes = 19,
        EnableAutoRFProcessing = 21,
        EnableEditMeterAdditionalInformation = 22,
        ViewPreviousReadInMeterReadingInformation = 23,
        ViewCurrentUsageInMeterReadingInformation = 24,
        ViewPreviousUsageInMeterReadingInformation = 25,
        ViewHiLoLimitsInMeterReadingInformation = 26,
        EnableSkipAllMissedReads = 27,
        ChangeReadDirectionPerReadType = 28,
        EnableMCLite = 29,
        OverrideRequiredAdvancedAMRReads = 30,
        EnableCreateAdHoc = 31,
        DeleteRoute = 32,
        RestoreRoute = 33,
        ParametersMenuAccess = 34,
        NetworkConfigurationAccess = 35,
        EnableOpticalDemandResetClear = 36,
        OverrideScheduledReadDateValidation = 37
    };
}
