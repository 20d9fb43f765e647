using System;

namespace Galrivan.Mobile.Radio.SRead
{
    /// <summary>
    /// Turns two-way request times into the hour offsets the endpoint commands carry.
    /// </summary>
    public static class TwoWayCmdListCompiler
    {
        /// <summary>
        /// Hour offset of the requested time back from the command transmit time: 1 is the
        /// transmit hour itself. A requested time after the transmit time gives 0xFFFF.
        /// </summary>
        public static ushort ConvertRqstTimeToOffset(DateTime requestedDateTimeUTC, DateTime cmdXmitDateTimeUTC)
        {
            if (requestedDateTimeUTC > cmdXmitDateTimeUTC)
            {
                return 0xFFFF;
            }
            double hours = Math.Floor((cmdXmitDateTimeUTC - requestedDateTimeUTC).TotalHours) + 1;
            return (ushort)Math.Min(hours, 0xFFFE);
        }
    }
}
