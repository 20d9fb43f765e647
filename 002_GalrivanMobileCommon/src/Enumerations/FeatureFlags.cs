/*
 * A plain enum, not [Flags]: values 2 to 5 are ids, not bits.
 */
namespace Galrivan.Mobile.Common.Enumerations
{
    public enum FeatureFlags
    {        
        TwoWaySupport = 2,
        PerformanceTimingToasts = 3,
        Heartbeat = 4,
        Surveys = 5
    }
}
