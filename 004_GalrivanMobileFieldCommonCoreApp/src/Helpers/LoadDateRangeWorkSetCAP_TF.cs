namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    /// <summary>
    /// Ids of the head-end messages of a date-range work set load; FCSMessageHelper turns them into
    /// text. The values do not overlap those of LoadPreDefWorkSetCAP_TF.
    /// </summary>
    public enum LoadDateRangeWorkSetCAP_TF
    {
        Key_Mobile_Barcode_Manager_TriggerWO_SkippedDueLackOfEndpoint_FCSMessage = 101,
        Key_Mobile_Barcode_Manager_GetActiveOnsiteRoutes_NoneFoundAndRoutesAreLocked_FCSMessage = 102
    }
}
