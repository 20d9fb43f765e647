/*
 * Filter choices with readable descriptions, where HeardEstimated (2) spans two meter states.
 * Numbers differ from LostMeterState (NotHeard is 1 here but 0 there), so map between the two by
 * name, not by cast.
 */
#region NameSpaces
using Galrivan.Mobile.Common.Attributes;
using System.ComponentModel.DataAnnotations;
#endregion

namespace Galrivan.Mobile.Common.Enumerations
{
    public enum LostMeterStateFilter
    {
        [Display(Description = "All")]
        All = 0,
        [Display(Description = "Not Heard")]
        NotHeard = 1,
        [Display(Description = "Heard/Estimated")]
        HeardEstimated = 2,
        [Display(Description = "Located")]
        Located = 3,
        [EnumVisible(IsHidden = true)]
        TestUseOnly = 4
    }
}
