/*
 * Maps each IntervalDataType to a byte count through one switch in an extension method.
 */
namespace Galrivan.Mobile.Radio.SRead
{
    /// <summary>
    /// Interval Type Extension
    /// </summary>
    public static class IntervalDataTypeExtension
    {
        /// <summary>
        /// Gets the translated num of bytes.
        /// </summary>
        /// <param name="IntervalDataType">the Interval Type</param>
        /// <returns></returns>
        public static int GetTranslatedNumOfBytes(this IntervalDataType IntervalDataType)
        {
            // Both sixteen-bit types give 2 and the twenty-four-bit daily type gives 3, which is
            // the bit width divided by 8; LeakSensorDaily gives 13.
            switch (IntervalDataType)
            {
                case IntervalDataType.SixteenBitHourly:
                    return 2;
                case IntervalDataType.SixteenBitFifteenMinute:
                    return 2;
                case IntervalDataType.TwentyFourBitDaily:
                    return 3;
                case IntervalDataType.LeakSensorDaily:
                    return 13;
                default:
                    // Unlisted values throw ArgumentException instead of returning a size.
                    throw new System.ArgumentException("Unknown Interval Type: " + IntervalDataType.ToString());
            }
        }
    }
}
