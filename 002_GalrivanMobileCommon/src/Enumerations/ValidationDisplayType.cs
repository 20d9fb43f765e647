/*
 * Validation condition shown on screen, labelled through Display descriptions and numbered
 * explicitly from 0 to 7.
 */
using System.ComponentModel.DataAnnotations;

namespace Galrivan.Mobile.Common.Enumerations
{
    /// <summary>
    /// The labels match ReadConditionType's, but the numbers differ for the low conditions. A
    /// direct integer cast between the two types swaps them: Low1 (1) lands on Lo2Failure (1).
    /// </summary>
    public enum ValidationDisplayType
    {
        [Display(Description = "Normal Condition")]
        None = 0,
        [Display(Description = "Low1 Condition")]
        Low1 = 1,
        [Display(Description = "Low2 Condition")]
        Low2 = 2,
        [Display(Description = "High1 Condition")]
        High1 = 3,
        [Display(Description = "High2 Condition")]
        High2 = 4,
        [Display(Description = "No Usage on Active Meter")]
        NoUsageOnActiveMeter = 5,
        [Display(Description = "Usage on Inactive Meter")]
        UsageOnInactiveMeter = 6,
        [Display(Description = "Failed TOU Validation")]
        FailedTouValidation = 7
    }
}
