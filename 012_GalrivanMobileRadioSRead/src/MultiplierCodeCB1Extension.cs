/*
 * Converts a CBMultiplierCode into the integer multiplier it names through one switch in an
 * extension method.
 */
namespace Galrivan.Mobile.Radio.SRead
{
    /// <summary>
    /// C1219 Multipler Codes
    /// </summary>
    public static class MultiplierCodeCB1Extension
    {
        /// <summary>
        /// Gets the translated multiplier.
        /// </summary>
        /// <param name="multiplierCode">the Multiplier code</param>
        /// <returns></returns>
        public static int GetTranslatedMultiplier(this CBMultiplierCode multiplierCode)
        {
            // Four codes are handled, giving 1, 5, 1000 or 5000; for example OneThousand returns
            // 1000.
            switch(multiplierCode)
            {
                case CBMultiplierCode.One:
                    return 1;
                case CBMultiplierCode.Five:
                    return 5;
                case CBMultiplierCode.OneThousand:
                    return 1000;
                case CBMultiplierCode.FiveThousand:
                    return 5000;
                default:
                    // Any other value throws ArgumentException naming the value, so callers never
                    // receive a default multiplier.
                    throw new System.ArgumentException("Unknown Muliplier Code: " + multiplierCode.ToString());
            }
        }
    }
}
