using System.ComponentModel.DataAnnotations;
using Galrivan.Mobile.Common.Attributes;

namespace Galrivan.Mobile.Common.Enumerations
{
    /// <summary>
    /// ReadTime is hidden from choice lists by EnumVisible but keeps value 1.
    /// </summary>
    public enum SortType
    {
        [Display(Description = "Route Sequence")]
        RouteSequence,
        [Display(Description = "Read Time")][EnumVisible(IsHidden = true)]
        ReadTime,
        [Display(Description = "Address")]
        Address,
        /// <summary>
        /// No sort chosen; the list keeps the route order.
        /// </summary>
        [EnumVisible(IsHidden = true)]
        None
    }
}
