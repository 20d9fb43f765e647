/*
 * Or (0) and And (1) choose how validation and tamper conditions combine, per their descriptions.
 */
#region

using System.ComponentModel.DataAnnotations;

#endregion

namespace Galrivan.Mobile.Common.Enumerations
{
    public enum AlertsRelationship
    {
        [Display(Description = "Validation OR Tampers")]
        Or = 0,
        [Display(Description = "Validation AND Tampers")]
        And = 1
    }
}
