/*
 * Meter categories numbered 0 to 12 with Electric at 0, so an unset value reads as Electric rather
 * than Unset (8).
 */
#region NameSpaces
using Galrivan.Mobile.Common.Attributes;
using System.ComponentModel.DataAnnotations;
#endregion

namespace Galrivan.Mobile.Common.Enumerations
{
    public enum MeterCategoryType
    {
        [Display(Description = "Electric")]
        Electric = 0,
        [Display(Description = "Gas")]
        Gas = 1,
        [Display(Description = "Irrigation")]
        Irrigation = 2,
        [Display(Description = "Steam/Sewer")]
        SteamOrSewer = 3,
        [Display(Description = "Water")]
        Water = 4,
        [EnumVisible(IsHidden = true)]
        NewService = 5,
        [Display(Description = "Other")]
        Other = 6,
        [Display(Description = "Thermal")]
        Thermal = 7,
        [Display(Description = "Unset")]
        Unset = 8,
        /// <summary>
        /// A water/gas commodity meter (the WaterGas filter).
        /// </summary>
        [Display(Description = "Commodity")]
        Commodity = 9,
        /// <summary>
        /// GasTR is 10 here but 11 in MeterCategoryFilter, and TOU and Telemetry (11 and 12) have
        /// no filter member of the same name.
        /// </summary>
        [Display(Description = "Gas TR")]
        GasTR = 10,
        [Display(Description = "TOU")]
        TOU = 11,
        [Display(Description = "Telemetry")]
        Telemetry = 12
    }
}
