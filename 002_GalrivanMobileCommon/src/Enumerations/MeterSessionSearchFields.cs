/*
 * Fields a meter session search can match, each labelled through its Display description; the test
 * entry and None are marked hidden through EnumVisible.
 */
using System.ComponentModel.DataAnnotations;
using Galrivan.Mobile.Common.Attributes;

namespace Galrivan.Mobile.Common.Enumerations
{
    /// <summary>
    /// Values are implicit, All 0 through None 6, so the default value is All, not None.
    /// </summary>
    public enum MeterSessionSearchFields
    {
        [Display(Description = "All")]
        All,
        [Display(Description = "Customer Address")]
        CustomerAddress,
        [Display(Description = "Customer Name")]
        CustomerName,
        [Display(Description = "Meter Number")]
        MeterNumber,
        [Display(Description = "Endpoint ID")]
        EndpointID,
        [Display(Description = "Invalid_For_Test_Use_Only")][EnumVisible(IsHidden = true)]
        TestUseOnly,
        /// <summary>
        /// No search field chosen yet.
        /// </summary>
        [EnumVisible(IsHidden = true)]
        None
    };
}
