/*
 * Gives each MarketType two encodings, a short string and a 16-bit mask, each produced by its own
 * switch with its own fallback for values it does not list.
 */
using System;

namespace Galrivan.Mobile.Radio.SRead
{
    /// <summary>
    /// Market Types Extensions Class
    /// </summary>
    public static class MarketTypeExtensions
    {
        /// <summary>
        /// Converts to friendly string.
        /// </summary>
        /// <param name="marketType">the Market Type</param>
        /// <returns></returns>
        public static string ToFriendlyString(this MarketType marketType)
        {
            // Gas, Water, Electric and Telemetry become single letters; any other value, Unknown
            // included, falls back to the enum's own name from ToString, so this method does not
            // throw.
            switch (marketType)
            {
                case MarketType.Gas:
                    return "G";
                case MarketType.Water:
                    return "W";
                case MarketType.Electric:
                    return "E";
                case MarketType.Telemetry:
                    return "T";
                default:
                    return marketType.ToString();
            }
        }

        /// <summary>
        /// Converts to marketType bit mask.
        /// </summary>
        /// <param name="marketType">the Market Type</param>
        /// <returns></returns>
        public static ushort ToMarketTypeBitMask(this MarketType marketType)
        {
            // Unlike ToFriendlyString, Unknown has its own case here and returns 0x8000.
            switch (marketType)
            {
                case MarketType.Unknown:
                    return 0x8000;
                case MarketType.Gas:
                    return 0x1007;
                case MarketType.Water:
                    return 0x2808;
                case MarketType.Electric:
                    // The two constants are combined with OR at compile time: 0x4190 | 0xA0 gives
                    // 0x41B0.
                    return 0x4190 | 0xA0;
                case MarketType.Telemetry:
                    return 0x0200;
                default:
                    // Any unlisted value returns 0xFFFF, with all sixteen bits set, rather than
                    // throwing.
                    return 0xFFFF;
            }
        }
    }
}
