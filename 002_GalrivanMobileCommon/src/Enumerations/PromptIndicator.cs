using System.ComponentModel.DataAnnotations;

namespace Galrivan.Mobile.Common.Enumerations
{
    /// <summary>
    /// Each member maps to the letter written to PFA7 (N, B or A). Never is 0 and is the default.
    /// </summary>
    public enum PromptIndicator
    {
        [Display(Description = "Never")]
        Never, //Filling PFA7 with N
        [Display(Description = "Before")]
        Before, //Filling PFA7 with B
        [Display(Description = "After")]
        After //Filling PFA 7 with A
    }
}
