/*
 * Status codes carried in responses. Ok is 0, codes 1 through 11 run in order with 12 absent, and
 * the FCS codes use large fixed values.
 */
namespace Galrivan.Mobile.Common.Enumerations
{
    public enum ResponseStatusCodes
    {
        Ok = 0,
        MeterNotFound = 1,
        MeterSessionNotFound = 2,
        UnloadedRoutesNotOnHost = 3,
        WorkSetContainsNoData = 4,
        DataCollectorTypeInvalid = 5,
        FileNameNotUnique = 6,
        ErrorSavingPushedFile = 7,
        ServerInUpgradeState = 8,
        FileIDMaxedOut = 9,
        WorkSetInvalidType = 10,
        CustomerNotFound = 11,
        FCSSplitInvalid = 13616,
        FCSAssignmentCreationFailed = 15442,
        FCSWorkSetRouteLocked = 15471
    };
}
