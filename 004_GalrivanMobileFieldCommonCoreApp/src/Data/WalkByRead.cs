using System;
using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Data
{
    /// <summary>
    /// This class contains the endpoint walk-by read data.
    /// </summary>
    internal class WalkByRead
    {
        #region Public functions

        /// <summary>
        /// This method creates a key with which to insert the reading into the dictionary.
        /// </summary>
        /// <param name="endpointID">The endpoint ID number.</param>
        /// <param name="category">The radio category.</param>
        /// <returns>The key with which to insert the reading into the dictionary.</returns>
        public static ulong GetEndpointKey(UInt32 endpointID, MarketType category)
        {
            // Category goes in the high 32 bits and the ID in the low 32, so key
            // 0x0000000300000007 is category 3 with endpoint 7. A negative category sign-extends
            // and fills the high bits.
            return ((ulong)(int)category << 32) | endpointID;
        }

        /// <summary>
        /// This method extracts the endpoint ID number from the key.
        /// </summary>
        /// <param name="key">The dictionary key.</param>
        /// <returns>The endpoint ID number.</returns>
        public static uint GetEndpointIDFromKey(ulong key)
        {
            // Truncation keeps just the low 32 bits, the endpoint ID.
            return (uint)(key);
        }

        /// <summary>
        /// This method extracts the radio category from the key.
        /// </summary>
        /// <param name="key">The dictionary key.</param>
        /// <returns>The radio category.</returns>
        public static MarketType GetMarketTypeFromKey(ulong key)
        {
            // Shifting right by 32 recovers the category stored by GetEndpointKey.
            return ((MarketType)(int)(key >> 32));
        }

        #endregion
    }
}
