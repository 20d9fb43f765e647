/*
 * Packs a market and an endpoint ID into one 64-bit key, with the market in bits 32 and up. The
 * byte overload first maps the endpoint type to its market. Example: market 2 with ID 0x10 gives
 * 0x200000010.
 */
namespace Galrivan.Mobile.Radio.SRead.Helpers
{
    internal class HashUtilities
    {
        internal static ulong GetKeyHelper(ulong endpointId, byte endpointType)
        {
            MarketType market = ((EndpointType)endpointType).ToMarketType();
            return HashUtilities.GetKeyHelper(endpointId, market);
        }

        internal static ulong GetKeyHelper(ulong endpointId, MarketType market)
        {
            return ((ulong)market << 32) | endpointId;
        }

    }
}
