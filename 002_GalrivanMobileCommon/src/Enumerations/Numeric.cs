/*
 * Single-digit responses 0 to 9, labelled through Display descriptions, with NoAnswer first as the
 * unanswered choice.
 */
using System.ComponentModel.DataAnnotations;
using Galrivan.Mobile.Common.Attributes;

namespace Galrivan.Mobile.Common.Enumerations
{
    /// <summary>
    /// Each digit's value is one more than the digit (Zero is 1, Nine is 10) because NoAnswer takes
    /// 0, so casting a member to int does not give its digit.
    /// </summary>
    public enum Numeric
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
    };
}
