namespace Galrivan.Mobile.Common.Helpers.PerformanceTiming
{
    /// <summary>
    /// Global manager to obtain an instance of the Performance Timing tool.
    /// </summary>
    public class PerformanceTimingManager
    {
        /// <summary>
        /// Static instance of the IPerformanceTimingManager.
        /// </summary>
        public static IPerformanceTimingManager Default { get; private set; }

        /// <summary>
        /// Initializes the Performance Timing mananger.
        /// </summary>
        /// <param name="instance">Instance of IPerformanceTimingManager.</param>
        public static void Initialize(IPerformanceTimingManager instance)
        {
            // Default stays null until this is called, and a later call replaces the instance for
            // every caller.
            Default = instance;
        }
    }
}
