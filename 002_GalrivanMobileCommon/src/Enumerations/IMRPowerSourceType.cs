/*
 * Implicit values: Battery 0 (the default), USB 1 and DC 2.
 */
namespace Galrivan.Mobile.Common.Enumerations
{
    public enum IMRPowerSourceType
    {
        Battery,
        USB,
        DC
    }   
}
