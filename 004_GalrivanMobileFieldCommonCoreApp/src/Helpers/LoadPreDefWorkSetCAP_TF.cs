namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    /// <summary>
    /// Ids of the head-end messages of a predefined work set load (SessionStatus.PullFCSMessageId);
    /// FCSMessageHelper turns them into text. The values do not overlap those of
    /// LoadDateRangeWorkSetCAP_TF.
    /// </summary>
    public enum LoadPreDefWorkSetCAP_TF
    {
        Key_Mobile_Barcode_Manager_TriggerWO_SkippedDueLackOfEndpoint_FCSMessage = 1,
        Key_Mobile_Barcode_Manager_WorkOrdersNotFoundOnHost_FCSMessage = 2,
        Key_Mobile_Barcode_Manager_AssignmentsWithNoWorkFound_FCSMessage = 3,
        Key_Mobile_Barcode_Manager_DeviceNotDefined_FCSMessage = 4,
        Key_Galrivan_Mobile_Radio_CommunicationInterface_RouteNamesNotUnique_FCSMessage = 5,
        Key_Galrivan_Mobile_Field_Common_ForegroundTriggers_AssignmentIDsFull_FCSMessage = 6,
        Key_Galrivan_Mobile_Field_Common_ForegroundTriggers_WorkSetTypeInvalid_ErrorMsg = 7,
        Key_Galrivan_Mobile_Radio_CommunicationInterface_Upgrade_FCSMessage = 8
    }
}
