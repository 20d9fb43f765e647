/*
 * Outcome of read validation: not performed (0, the default), passed, or failed, each labelled
 * through its Display description.
 */
using System.ComponentModel.DataAnnotations;

namespace Galrivan.Mobile.Common.Enumerations
{
    public enum ValidationIndicator
    {
        [Display(Description = "Validation Not Performed")]
        NoValidation,
        [Display(Description = "Validation Passed")]
        Pass,
        [Display(Description = "Validation Failed")]
        Fail
    }
}
