/*
 * Implicit values follow None = 0, giving PerReading 1, PerMeter 2 and PerCustomer 3.
 */
namespace Galrivan.Mobile.Common.Enumerations
{
    public enum CodesApplyMethod
    {
        None = 0,
        PerReading,
        PerMeter,
        PerCustomer
    }
}
