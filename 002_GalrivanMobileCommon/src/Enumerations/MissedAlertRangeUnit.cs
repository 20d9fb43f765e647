/*
 * Unit for the missed-alert range: feet (0) or meters (1).
 */
namespace Galrivan.Mobile.Common.Enumerations
{
   public enum MissedAlertRangeUnit
    {
        Feet, // 0
        Meters, // 1
    }
}
