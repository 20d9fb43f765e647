/*
 * Alert search fields All (0) through Alerts (5) carry readable Display descriptions; TestUseOnly
 * (6) and None (7) are marked hidden through EnumVisible.
 */
#region NameSpaces
using Galrivan.Mobile.Common.Attributes;
using System.ComponentModel.DataAnnotations;
#endregion

namespace Galrivan.Mobile.Common.Enumerations
{
    public enum AlertsSearchFields
    {
        /// <summary>
        /// All, not None, is the default 0, so an unset field holds All unless code sets None (7).
        /// </summary>
        [Display(Description = "All")]
        All = 0,
        [Display(Description = "Customer Address")]
        CustomerAddress = 1,
        [Display(Description = "Customer Name")]
        CustomerName = 2,
        [Display(Description = "Meter Number")]
        MeterNumber = 3,
        [Display(Description = "Endpoint ID")]
        EndpointID = 4,
        [Display(Description = "Alerts")]
        Alerts = 5,
        [EnumVisible(IsHidden = true)]
        [Display(Description = "Invalid_For_Test_Use_Only")]
        TestUseOnly = 6,
        /// <summary>
        /// No search field chosen yet.
        /// </summary>
        [EnumVisible(IsHidden = true)]
        None = 7
    }
}
