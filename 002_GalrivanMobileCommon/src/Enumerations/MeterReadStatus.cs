/*
 * Missed is 0 and the default; Read is 1, Skipped 2 and Partial 3.
 */
namespace Galrivan.Mobile.Common.Enumerations
{
    public enum MeterReadStatus
    {
        Missed = 0,
        Read,
        Skipped,
        Partial
    }
}
