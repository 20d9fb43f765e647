/*
 * Active is 0 and the default; Inactive is 1 and Seasonal 2.
 */
namespace Galrivan.Mobile.Common.Enumerations
{
    public enum MeterActiveIndicator
    {
        Active = 0,
        Inactive,
        Seasonal
    }
}
