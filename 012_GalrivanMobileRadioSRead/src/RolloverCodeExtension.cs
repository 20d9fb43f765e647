namespace Galrivan.Mobile.Radio.SRead
{
    /// <summary>
    /// Extension methods for the RolloverCode enumeration
    /// </summary>
    public static class RolloverCodeExtension
    {
        /// <summary>
        /// Translates a rollover code into the register rollover value
        /// </summary>
        /// <param name="rolloverCode">The rollover code to translate</param>
        /// <returns>The rollover value, or -1 if the code is unknown</returns>
        public static int GetTranslatedRolloverCode(this RolloverCode rolloverCode)
        {
            // The three nine-dial codes all map to the same rollover of 1,000,000,000, so a
            // register on any of them wraps from 999,999,999 back to 0.
            switch (rolloverCode)
            {
                case RolloverCode.FourDials:
                    return 10000;
                case RolloverCode.FiveDials:
                    return 100000;
                case RolloverCode.SixDials:
                    return 1000000;
                case RolloverCode.SevenDials:
                    return 10000000;
                case RolloverCode.EightDials:
                    return 100000000;
                case RolloverCode.NineDials:
                    return 1000000000;
                case RolloverCode.NineDials2:
                    return 1000000000;
                case RolloverCode.NineDials3:
                    return 1000000000;
                // An unrecognised code logs and returns -1 instead of throwing, so callers must
                // check for -1 before using the result as a modulus or a limit.
                default:
                    Diagnostics.Log.Error("Roll Over", "Unknown: " + rolloverCode.ToString());
                    return -1;
            }
        }
    }
}
