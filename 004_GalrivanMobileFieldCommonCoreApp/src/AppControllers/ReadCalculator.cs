using Galrivan.Mobile.Field.Common.Core.Logging;
using System;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;

namespace Galrivan.Mobile.Field.Common.CoreApplication.AppControllers
{
    /// <summary>
    /// Calculate the diff between the two values.  The raw read values (current - prev)
    /// will have to be corrected for the current - prev min and max, because the roll-over
    /// on each of registers in the meter. Example, a 4 dial meter has reads of 1 and 9999.  This
    /// is very likely due to a roll-over on a new meter with reads like 1 and 9999 (older one
    /// had 9000 and now just rolled around with 9999, the new is 1). You are really not sure
    /// what is the latest, but most likely 1.
    /// The math is difference: (1 - 9999) = -9998.  This is within the 4 Dial max difference of
    /// 10000.
    /// so 1 - 9999 = -9998
    /// which is 1 - 9999 + 10000.  The correct answer is "2".
    /// </summary>
    public class ReadCalculator
    {
        /// <summary>
        /// Calculates the net read.
        /// </summary>
        /// <param name="msi">Instance of <see cref="MeterSession"/>.</param>
        /// <param name="currentRead">Long of current read value.</param>
        /// <returns>Net read value.</returns>
        public static long CalculateNetRead(MeterSession msi, long currentRead)
        {
            // Rollover is 10^NumberDials; for example, 4 dials gives 10000.
            int numDials = msi.NumberDials;
            long previousRead = 0;
            // For Manual validation the previous read stays 0, so diff equals the current read.
            if (msi.TypeOfReadValidation != ReadValidationType.Manual)
            {
                if (msi.PreviousRead != null)
                {
                    previousRead = (long)msi.PreviousRead;
                }
            }

            long diff = currentRead - previousRead;
            long maxRead = (long)Math.Pow(10, numDials);
            // If the drop is no larger than NegativeDialCreep, it is kept as a negative diff and
            // not treated as a rollover.
            if (diff < 0)
            {
                if ((Math.Abs(diff) > msi.NegativeDialCreep))
                {
                    // Forward rollover: dials 4, previous 9999, current 1 gives diff -9998, then
                    // 10000 - 9998 = 2.
                    diff = maxRead + diff;
                }
            }
            else
            {
                // A jump close to the whole dial range is read as a backward rollover instead of
                // usage.
                if (diff > (maxRead - msi.NegativeDialCreep))
                {
                    // This is diff - maxRead: dials 4, previous 1, current 9999, creep 10 gives
                    // 9998 > 9990, so the result is 9999 - 10001 = -2.
                    diff = currentRead - (previousRead + maxRead);
                }
            }

            return diff;
        }

        /// <summary>
        /// Converts the passed in string to a long.
        /// </summary>
        /// <param name="rawRead">A string to convert.</param>
        /// <returns>Converted long read.</returns>
        public static long ConvertRead(string rawRead)
        {
            long _return = 0;
            // Null, empty or unparsable input gives 0; only parse failures are logged.
            if (!string.IsNullOrEmpty(rawRead))
            {
                try
                {
                    _return = long.Parse(rawRead);
                }
                catch (Exception ex)
                {
                    _return = 0;
                    Logger.Default.Error(ex);
                }
            }
            return _return;
        }

        /// <summary>
        /// Gets the max read possible.
        /// </summary>
        /// <param name="numberOfDials">Value of max read.</param>
        /// <returns>Max read.</returns>
        public static long GetMaxRead(int numberOfDials)
        {
            // Through a double; exact for dial counts in the normal range.
            return (long)Math.Pow(10, numberOfDials);
        }

        /// <summary>
        /// Gets an adjusted read, given a number of dials.
        /// </summary>
        /// <param name="numberOfDials">Integer value of number of dials.</param>
        /// <param name="baseRead">Base read.</param>
        /// <param name="usage">Amount of usage adjustment.</param>
        /// <returns>The adjusted read.</returns>
        public static long GetAdjustedRead(int numberOfDials, string baseRead, long usage)
        {
            long longBaseRead = ConvertRead(baseRead);
            return GetAdjustedRead(numberOfDials, longBaseRead, usage);
        }

        /// <summary>
        /// Gets an adjusted read, given a number of dials.
        /// </summary>
        /// <param name="numberOfDials">Integer value of number of dials.</param>
        /// <param name="baseRead">Base read.</param>
        /// <param name="usage">Amount of usage adjustment.</param>
        /// <returns>The adjusted read.</returns>
        public static long GetAdjustedRead(int numberOfDials, long baseRead, long usage)
        {
            long maxRead = GetMaxRead(numberOfDials);
            long retVal = baseRead + usage;
            // Wraps at most once: with dials 4, base 9990 and usage 20, the sum is 10010, giving
            // 10. Usage of maxRead or more is not fully wrapped, and negative sums are left as
            // they are.
            if (retVal >= maxRead)
            {
                retVal -= maxRead;
            }

            return retVal;
        }
    }
}
