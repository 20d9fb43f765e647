using System.ComponentModel.DataAnnotations;

namespace Galrivan.Mobile.Common.Enumerations
{
    /// <summary>
    /// NoSplit is 0 through Segment 2, and 3 is unassigned. Address is pinned to 4, so MeterNumber,
    /// AccountNumber and UtilityMeterSequence follow implicitly as 5, 6 and 7. Moving that anchor
    /// would shift all three.
    /// </summary>
    public enum SplitTypes
    {
        [Display(Description = "No Split")]
        NoSplit,
        [Display(Description = "Work Sequence")]
        WorkSequence,
        Segment,                    // Do not use //not yet supported, but kept for future compatibility
        Address = 4,                // This value should not change to stay in sync with MRS projects // Do not use
        [Display(Description = "Meter Number")]
        MeterNumber,                // (5) This value should not change to stay in sync with MRS projects 
        [Display(Description = "Account Number")]
        AccountNumber,              // (6) This value should not change to stay in sync with MRS projects 
        [Display(Description = "Utility Sequence Number")]
        UtilityMeterSequence        // (7) This value should not change to stay in sync with MRS projects 
    }
}
