namespace Galrivan.Mobile.Common.Helpers.PerformanceTiming
{
    /// <summary>
    /// Each key pairs one StartTiming with one FinishTiming. Failures come back as false rather
    /// than as exceptions, so callers must check the result.
    /// </summary>
    public interface IPerformanceTimingManager
    {
        /// <summary>
        /// Starts timing
        /// </summary>
        /// <param name="key">the key of the timing section</param>
        /// <returns>true if operation succeeded, otherwise false</returns>
        bool StartTiming(string key);

        /// <summary>
        /// Finishes timing and saves result
        /// </summary>
        /// <param name="key">the key of the timing section</param>
        /// <returns>true if operation succeeded, otherwise false</returns>
        bool FinishTiming(string key);
    }
}
