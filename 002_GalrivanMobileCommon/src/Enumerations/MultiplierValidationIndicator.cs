using System.ComponentModel.DataAnnotations;

namespace Galrivan.Mobile.Common.Enumerations
{
    /// <summary>
    /// Each member maps to the letter written to PFA6 (N, B or A). NoValidation is 0 and is
    /// therefore the default.
    /// </summary>
    public enum MultiplierValidationIndicator
    {
        [Display(Description = "No Validation")]
        NoValidation, //Filling PFA6 with N (Constant is not validated)
        [Display(Description = "Before")]
        Before, //Filling PFA6 with B (Constant is validated prior to reading)
        [Display(Description = "After")]
        After //Filling PFA6 with A (Constant is validated after reading)
    }
}
