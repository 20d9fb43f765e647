/*
 * Holds a fixed lookup from byte codes to short market type strings, which the static constructor
 * fills once and Types hands out.
 */
using System.Collections.Generic;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    public class EndPointMarketType
    {

        /// <summary>
        /// The keys are not contiguous, so reading a code with no entry, such as 6, through the
        /// indexer throws KeyNotFoundException; use TryGetValue for unknown codes.
        /// </summary>
        private static readonly Dictionary<byte, string> m_ERTMarketTypes;

        static EndPointMarketType()
        {
            m_ERTMarketTypes = new Dictionary<byte, string>();
            // Each key must be added only once, because a repeated key would make Dictionary.Add
            // throw during type initialization.
            Initialize();
        }

        /// <summary>
        /// Initializes the default MarketTypes.
        /// </summary>
        private static void Initialize()
        {
            m_ERTMarketTypes.Add(0, "G");
            m_ERTMarketTypes.Add(1, "G");
            m_ERTMarketTypes.Add(2, "G");
            m_ERTMarketTypes.Add(3, "W");
            m_ERTMarketTypes.Add(4, "E");
            m_ERTMarketTypes.Add(5, "E");
            m_ERTMarketTypes.Add(7, "E");
            m_ERTMarketTypes.Add(8, "E");
            m_ERTMarketTypes.Add(9, "O");
            m_ERTMarketTypes.Add(10, string.Empty);
            m_ERTMarketTypes.Add(11, "W");
            m_ERTMarketTypes.Add(12, "G");
            m_ERTMarketTypes.Add(13, "W");
            m_ERTMarketTypes.Add(14, "E");
            m_ERTMarketTypes.Add(15, string.Empty);
            m_ERTMarketTypes.Add(28, "G");
            m_ERTMarketTypes.Add(82, "E");
        }

        public static Dictionary<byte, string> Types
        {
            get
            {
                // Returns the one shared dictionary, not a copy, so every caller sees the same
                // entries.
                return m_ERTMarketTypes;
            }
        }
    }
}
