/*
 * Work list filters numbered 0 to 4; All is labelled No Filter, and Unprocessed alone has no
 * Display description.
 */
using System.ComponentModel.DataAnnotations;

namespace Galrivan.Mobile.Common.Enumerations
{
    public enum WorkFilterType
    {
        [Display(Description = "No Filter")]
        All = 0,
        Unprocessed = 1,
        [Display(Description = "Special Criteria")]
        SpecialCriteria = 2,
        [Display(Description = "RF Only")]
        RF = 3,
        [Display(Description = "Non RF Only")]
        Non_RF = 4
    }
}
