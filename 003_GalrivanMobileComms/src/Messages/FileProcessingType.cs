namespace Galrivan.Mobile.Comms.Messages
{
    /// <summary>
    /// FileProcessingType
    /// </summary>
    public enum FileProcessingType
    {
        /// <summary>
        /// Undefined
        /// </summary>
        Undefined = 0,

        /// <summary>
        /// TruncateMerge
        /// </summary>
        TruncateMerge, // 1

        /// <summary>
        /// Merge
        /// </summary>
        Merge, // 2

        /// <summary>
        /// Replace
        /// </summary>
        Replace, // 3

        /// <summary>
        /// Other
        /// </summary>
        Other, // 4

        /// <summary>
        /// TIM Files
        /// </summary>
        TIMFiles // 5
    }
}
