/*
 * Billing categories numbered 0 to 3; an unset value is Residential, not NotDefined.
 */
namespace Galrivan.Mobile.Common.Enumerations
{
    public enum BillingCodeType
    {
        Residential = 0,
        Commercial = 1,
        Industrial = 2,
        NotDefined = 3
    }
}
