/*
 * Decodes an immediate read response into two big-endian 16-bit values, taken from the four bytes
 * right after the header and stored in IntervalData.
 */
using System;

namespace Galrivan.Mobile.Radio.SRead
{
    /// <summary>
    /// Represents an immediate read response from a T-25 Room Temp or T-144L transceiver.
    /// </summary>
    public class CPReadImmediateResponsePacket : CPResponsePacketBase
    {
        ///<summary>
        /// Index of time and timesaving data
        /// </summary>
        private int ReadingIndex => this.FirstBytePastHeaderIndex;

        ///<summary>
        /// Initializes a new instance of the ReadImmediateResponsePacket class.
        /// </summary>
        /// <param name="data">Received response packet.</param>
        internal CPReadImmediateResponsePacket(byte[] data)
            : base(data, true)
        {
            byte payloadType = data[this.PayloadStartIndex];
            
            IntervalData = new ushort[2];
            for (int i = 0; i < 2; i++)
            {
                // Value i is read at ReadingIndex + 2i, so the two values come from bytes 0–1 and
                // 2–3 past the header.
                IntervalData[i] = T25ParsingMethods.UInt16FromBigEndianBytes(data, this.ReadingIndex + (2*i));
            }
        }
    }
}
