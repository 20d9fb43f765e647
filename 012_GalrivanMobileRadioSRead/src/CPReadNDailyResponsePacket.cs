/*
 * Decodes an nth-day read response whose payload, after the header, holds a run of four-byte daily
 * reads. Each read is stored as two consecutive big-endian 16-bit values in IntervalData.
 */
using System;

namespace Galrivan.Mobile.Radio.SRead
{
    /// <summary>
    /// Represents a response to an nth day request from a T-25 Room Temp or T-144L transceiver.
    /// </summary>
    public class CPReadNDailyResponsePacket : CPResponsePacketBase
    {
        /// <summary>
        /// Index of data
        /// </summary>
        private int IntervalIndex => this.FirstBytePastHeaderIndex;

        /// <summary>
        /// Number of daily reads included in the read
        /// </summary>
        public int NumDailyReads
        {
            get    
            {
                int firstBytePastHeaderIndex = this.FirstBytePastHeaderIndex;
                // The payload bytes left after the header, divided by four, give the count, and
                // any remainder is dropped. For example, a 14-byte payload whose header ends 2
                // bytes in leaves 12 bytes, which is 3 reads.
                int bytesRead = firstBytePastHeaderIndex - this.PayloadStartIndex;
                int bytesRemaining = PayloadSize - bytesRead;

                return bytesRemaining / 4;
            }
        }

        /// <summary>
        /// Initializes a new instance of the ReadNDailyResponsePacket class.
        /// </summary>
        /// <param name="data">Received response packet.</param>
        internal CPReadNDailyResponsePacket(byte[] data)
            : base(data, false)
        {

            // Each read fills two slots, so 3 reads fill six values starting at IntervalIndex.
            IntervalData = new ushort[this.NumDailyReads*2];
            for (int i = 0; i < this.NumDailyReads*2; i++)
            {
                IntervalData[i] = T25ParsingMethods.UInt16FromBigEndianBytes(data, this.IntervalIndex + (2*i));
            }
        }
    }
}
