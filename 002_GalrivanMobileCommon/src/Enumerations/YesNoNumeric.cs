/*
 * Response that takes a digit or Y/N, labelled through Display descriptions, with NoAnswer as the
 * first, default choice.
 */
using System.ComponentModel.DataAnnotations;

namespace Galrivan.Mobile.Common.Enumerations
{
    /// <summary>
    /// Digits are offset by one (Zero is 1, Nine is 10), then Yes is 11 and No is 12. The digit
    /// values line up with Numeric's, but Yes and No do not match YesNo's 1 and 2.
    /// </summary>
    public enum YesNoNumeric
    {
        [Display(Description = "Select Response")]
        NoAnswer,
        [Display(Description = "0")]
        Zero,
        [Display(Description = "1")]
        One,
        [Display(Description = "2")]
        Two,
        [Display(Description = "3")]
        Three,
        [Display(Description = "4")]
        Four,
        [Display(Description = "5")]
        Five,
        [Display(Description = "6")]
        Six,
        [Display(Description = "7")]
        Seven,
        [Display(Description = "8")]
        Eight,
        [Display(Description = "9")]
        Nine,
        [Display(Description = "Y")]
        Yes,
        [Display(Description = "N")]
        No,
    };
}
