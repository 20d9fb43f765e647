/*
 * Turns a CountRate enum value into the integer factor it names, through one switch inside an
 * extension method, so callers get a plain int and never branch on the enum themselves.
 */
namespace Galrivan.Mobile.Radio.SRead
{
    /// <summary>
    /// Count Rate Extension Class
    /// </summary>
    public static class CountRateExtension
    {
        /// <summary>
        /// Gets the translated count rate.
        /// </summary>
        /// <param name="countRate">the Count Rate</param>
        /// <returns></returns>
        public static int GetTranslatedCountRate(this CountRate countRate)
        {
            // Six members (One0 to One3, One14 and One15) all return 1; every other listed member
            // returns the number spelled by its name, for example CountRate.TwentyFive gives 25.
            switch (countRate)
            {
                case CountRate.One0:
                    return 1;
                case CountRate.One1:
                    return 1;
                case CountRate.One2:
                    return 1;
                case CountRate.One3:
                    return 1;
                case CountRate.Two:
                    return 2;
                case CountRate.Five:
                    return 5;
                case CountRate.Ten:
                    return 10;
                case CountRate.Twenty:
                    return 20;
                case CountRate.TwentyFive:
                    return 25;
                case CountRate.Forty:
                    return 40;
                case CountRate.Fifty:
                    return 50;
                case CountRate.OneHundred:
                    return 100;
                case CountRate.FiveHundred:
                    return 500;
                case CountRate.OneThousand:
                    return 1000;
                case CountRate.One14:
                    return 1;
                case CountRate.One15:
                    return 1;
                default:
                    // Any value with no case, such as an integer cast to CountRate, throws
                    // ArgumentException carrying the value's ToString text instead of getting a
                    // default factor.
                    throw new System.ArgumentException("Unknown count rate: " + countRate.ToString());
            }
        }
    }
}
