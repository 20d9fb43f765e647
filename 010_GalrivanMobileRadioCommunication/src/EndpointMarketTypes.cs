/*
 * Maps endpoint type bytes to short market-type strings through a fixed table built once in the
 * static constructor. Every instance reads the same shared dictionary through its indexer, which
 * returns null instead of throwing for a type byte that is not in the table.
 */
using System.Collections.Generic;

namespace Galrivan.Mobile.Radio.Communication.SRead.Simulator
{
    public class EndpointMarketTypes
    {

        /// <summary>
        /// Shared by all instances and private, and Initialize is the only code that fills it, so
        /// its contents stay fixed once the type is first used.
        /// </summary>
        private static readonly Dictionary<byte, string> m_ERTMarketTypes;

        static EndpointMarketTypes()
        {
            m_ERTMarketTypes = new Dictionary<byte, string>();
            Initialize();
        }

        /// <summary>
        /// Adds 17 entries: keys 0 to 15 except 6, plus 0x1C and 0x52. Dictionary.Add throws on a
        /// duplicate key, so each type byte may appear only once here.
        /// </summary>
        private static void Initialize()
        {
            m_ERTMarketTypes.Add(0, "G");   // TypeCNTRGasECV1                                              = 0x00,
            m_ERTMarketTypes.Add(1, "G");   // TypeCNTRGasZeroConversionECV1                                = 0x01,
            m_ERTMarketTypes.Add(2, "G");   // TypeCNTRGasCapConversionECV1                                 = 0x02,
            m_ERTMarketTypes.Add(3, "W");   // TypeWATSmallECV1                                             = 0x03,
            m_ERTMarketTypes.Add(4, "E");   // TypeCNTRElecECV1                                             = 0x04,
            m_ERTMarketTypes.Add(5, "E");   // TypeCNTRElecECV1WithReverse                                  = 0x05,
            m_ERTMarketTypes.Add(7, "E");   // TypeCNTRElecTOUECV1WithReverse                               = 0x07,
            m_ERTMarketTypes.Add(8, "E");   // TypeCNTRElecQSwitchECV1                                      = 0x08,
            m_ERTMarketTypes.Add(9, "O");   // TypeCNTROtherECV1                                            = 0x09,
            m_ERTMarketTypes.Add(10, "");   // TypeCNTROther1WayD                                           = 0x0A,
            m_ERTMarketTypes.Add(11, "W");  // TypeWaterV1                                                  = 0x0B,
            m_ERTMarketTypes.Add(12, "G");  // TypeGasV1                                                    = 0x0C,
            m_ERTMarketTypes.Add(13, "W");  // TypeWTRV1LinearLeak                                          = 0x0D,
            m_ERTMarketTypes.Add(14, "E");  // TypeElecTOUV1                                                = 0x0E,
            m_ERTMarketTypes.Add(15, "");   // TypeCNTRLinearLeakV1                                         = 0x0F, //reserved
            m_ERTMarketTypes.Add(0x1C, "G");   // TypeCNTRGasECV2                                              = 0x1C,
            m_ERTMarketTypes.Add(0x52, "E");   // TypeSCMPlus                                                  = 0x52
        }

        /// <summary>
        /// An unlisted byte such as 6 or 0x10 yields null, while a listed key returns its stored
        /// value even when that value is empty, so callers can tell the two cases apart.
        /// </summary>
        public string this[byte key]
        {
            get
            {
                try
                {
                    return m_ERTMarketTypes[key];
                }
                catch (KeyNotFoundException)
                {
                    return null;
                }
            }
        }

    }
}
