/*
 * Starts and finishes timings named by a string key; each call returns a bool.
 */
namespace Galrivan.Mobile.Field.Common.CoreApplication.PerformanceTiming
{
    public interface IPerformanceTimingManager
    {
        bool StartTiming ( string key );

        bool FinishTiming ( string key );
    }
}
