/*
 * Ways a meter's service can be switched, with None as zero.
 */
namespace Galrivan.Mobile.Common.Enumerations
{
    public enum MeterServiceSwitchMethods
    {
        None = 0,
        Manual = 1,
        RF = 2,
        Optical = 3
    }
}
