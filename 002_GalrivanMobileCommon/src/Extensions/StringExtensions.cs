/*
 * String helpers that parse tick counts into dates and cut strings to a maximum length.
 */
using System;

namespace Galrivan.Mobile.Common.Extensions
{
    public static class StringExtensions
    {
        public static long StringToTicks(this string input)
        {
            long ticks = 0;
            // A failed parse, such as null, non-numeric or overflowing input, leaves ticks at 0
            // instead of throwing.
            long.TryParse(input, out ticks);
            return ticks;
        }

        public static DateTime? TickStringToDateTime(this string input)
        {
            DateTime? dateOut = null;
            long ticks = StringToTicks(input);
            // Zero or negative ticks give null, so unparseable input maps to no date.
            if (ticks > 0)
                dateOut = new DateTime(ticks);
            return dateOut;
        }

        public static string Truncate(this string value, int maxLength)
        {
            // Null or empty input is returned unchanged.
            if (string.IsNullOrEmpty(value)) return value;
            return value.Length <= maxLength ? value : value.Substring(0, maxLength);
        }
    }
}
