/*
 * Meter-category filter choices numbered 0 to 13, with All at 0. Numbers differ from
 * MeterCategoryType: Gas is 1 in both, but Water is 2 here and 4 there, so convert by name.
 */
#region NameSpaces
using Galrivan.Mobile.Common.Attributes;
using System.ComponentModel.DataAnnotations;
#endregion

namespace Galrivan.Mobile.Common.Enumerations
{
    public enum MeterCategoryFilter
    {
        [Display(Description = "All")]
        All = 0,
        [Display(Description = "Gas")]
        Gas = 1,
        [Display(Description = "Water")]
        Water = 2,
        [Display(Description = "Electric")]
        Electric = 3,
        [Display(Description = "Irrigation")]
        Irrigation = 4,
        [Display(Description = "Steam/Sewer")]
        SteamOrSewer = 5,
        [Display(Description = "Thermal")]
        Thermal = 6,
        [Display(Description = "Other")]
        Other = 7,
        /// <summary>
        /// TestUseOnly (8) and None (9) sit between the visible members, which continue at 10 to 13
        /// with WaterGas, GasTR, Unset and Standard.
        /// </summary>
        [EnumVisible(IsHidden = true)]
        TestUseOnly = 8,
        /// <summary>
        /// No category filter chosen.
        /// </summary>
        [EnumVisible(IsHidden = true)]
        None = 9,
        [Display(Description = "Water/Gas")]
        WaterGas = 10,
        [Display(Description = "Gas TR")]
        GasTR = 11,
        [Display(Description = "Unset")]
        Unset = 12,
        [Display(Description = "Standard")]
        Standard = 13
    }
}
