using System.ComponentModel.DataAnnotations;

namespace Galrivan.Mobile.Common.Enumerations
{
    /// <summary>
    /// None through CompareFailure are implicit 0 to 7. ValidationException is pinned to 99. The
    /// order differs from ValidationDisplayType, so the numbers do not line up between the two
    /// enums.
    /// </summary>
    public enum ReadConditionType
    {
        [Display(Description = "None Detected")]
        None,
        [Display(Description = "Low2 Condition")]
        Lo2Failure,
        [Display(Description = "Low1 Condition")]
        Lo1Failure,
        [Display(Description = "High1 Condition")]
        Hi1Failure,
        [Display(Description = "High2 Condition")]
        Hi2Failure,
        [Display(Description = "No Usage on Active Meter")]
        ZeroUsageOnActive,
        [Display(Description = "Usage on Inactive Meter")]
        UsageOnInactive,
        [Display(Description = "Failed TOU Validation")]
        CompareFailure,
        [Display(Description = "No Validation Performed")]
        ValidationException = 99,
        /// <summary>
        /// The device (register or sensor) reported an error instead of a reading.
        /// </summary>
        [Display(Description = "Device Error")]
        DeviceError = 100,
        /// <summary>
        /// The reading received could not be used.
        /// </summary>
        [Display(Description = "Read Invalid")]
        ReadInvalid = 101
    };
}
