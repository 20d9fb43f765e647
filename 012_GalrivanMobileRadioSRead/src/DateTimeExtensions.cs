namespace Galrivan.Mobile.Radio.SRead
{
    using System;

    public static class DateTimeExtensions
    {
        /// <summary>
        /// Converts the specified date and time value to a 2-byte (unsigned short) integer that represents
        /// the relative time of day (seconds-since-midnight/2).
        /// </summary>
        /// <param name="dt">
        /// A <see cref="DateTime"/> value to convert to the relative time.
        /// </param>
        /// <returns>
        /// A <see cref="System.UInt16"/> value that represents 
        /// the specified time of day in units of two seconds since midnight.
        /// </returns>
        public static UInt16 ToRelativeTimeReference(this DateTime dt)
        {
            // Uses the clock fields as they stand, with no time-zone conversion. E.g. 13:45:31
            // gives (13*3600 + 45*60 + 31)/2 = 24765; odd seconds round down and the largest
            // value, 43199, fits in 16 bits.
            UInt16 offset = (UInt16) ((((((dt.Hour * 60) + dt.Minute) * 60) + dt.Second) / 2));
            return offset;
        }

        /// <summary>
        /// Converts the specified date and time value to a 4-byte (unsigned integer) integer that represents
        /// the relative time since the ERT PSEUDO epoch (12:00 00 Jan-01-2000 GMT
        /// </summary>
        /// <param name="dt">
        /// A <see cref="DateTime"/> value to convert to the relative time.
        /// </param>
        /// <returns>
        /// A <see cref="System.UInt32"/> value that represents 
        /// the specified date and time since Jan 1, 2000 that is precise to the second.
        /// </returns>
        public static UInt32 ToRelativeTimeReference32(this DateTime dt)
        {
            // The value returned is whole seconds from midnight, 1 Jan 2000 UTC.
            DateTime secondsEpoch = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);

            // Dates at or before the epoch give 0 instead of a negative count. A Local or
            // Unspecified dt is compared by raw ticks, with no conversion to UTC.
            if (dt.CompareTo(secondsEpoch) <= 0)
            {
                return 0;
            }

            // Fractions of a second are dropped, e.g. 2000-01-01 00:01:05.9 UTC gives 65.
            return (uint) Math.Floor(dt.Subtract(secondsEpoch).TotalSeconds);
        }

        /// <summary>
        /// Converts the specified number of seconds that represent the relative time since the ERT PSEUDO epoch 
        /// (12:00 00 Jan-01-2000 GMT to UTC DateTime
        /// </summary>
        /// <param name="dtSeconds">
        /// The number of seconds since midnight Jan 1, 2000, GMT/UTC.
        /// </param>
        /// <returns>
        /// The <see cref="DateTime"/> an internal representation of date/time.
        /// </returns>
        public static DateTime FromRelativeTimeReference32ToDateTime(this UInt32 dtSeconds)
        {
            var dateTime = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // Reverses ToRelativeTimeReference32 to within the second; the result is a UTC
            // DateTime.
            return dateTime.AddSeconds(dtSeconds);
        }
    }
}
