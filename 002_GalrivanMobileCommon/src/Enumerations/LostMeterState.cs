/*
 * NotHeard is 0 and the default; Heard is 1, Estimated 2 and Located 3.
 */
namespace Galrivan.Mobile.Common.Enumerations
{
    public enum LostMeterState
    {
        NotHeard = 0,
        Heard,
        Estimated,
        Located
    }
}
