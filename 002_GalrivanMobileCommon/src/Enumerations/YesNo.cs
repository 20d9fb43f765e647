/*
 * Yes/no response labelled Y and N, with NoAnswer (0) as the default, unanswered choice.
 */
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;

namespace Galrivan.Mobile.Common.Enumerations
{
    public enum YesNo
    {
        [Display(Description = "Select Response")]
        NoAnswer,
        [Display(Description = "Y")]
        Yes,
        [Display(Description = "N")]
        No
    };
}
