using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;

namespace Galrivan.Mobile.Field.Common.CoreApplication.PerformanceTiming
{
    /// <summary>
    /// Static access point; Default stays null until Initialize is called, so callers must not use
    /// it before then.
    /// </summary>
    public class PerformanceTimingManager
    {
        /// <summary>
        /// Static property for performance timing manager, instance is initialized via Initialize() method
        /// </summary>
        public static IPerformanceTimingManager Default { get; private set; }

        public static void Initialize(IPerformanceTimingManager instance)
        {
            Default = instance;
        }


    }

}
