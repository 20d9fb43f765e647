/*
 * Four display indicator choices, each with a readable Display description; NoMessage (0) is the
 * default value.
 */
#region NameSpaces
using System.ComponentModel.DataAnnotations;
#endregion

namespace Galrivan.Mobile.Common.Enumerations
{
    public enum DisplayIndicator
    {
        [Display(Description = "No Message")]
        NoMessage = 0,
        [Display(Description = "On Request")]
        OnRequest = 1,
        [Display(Description = "Before")]
        Before = 2,
        [Display(Description = "After")]
        After = 3
    }
}
