/*
 * Collects the interval values of an all-intervals response that arrives as up to 24 separate row
 * packets. The constructor sizes IntervalData for 24 rows of 40 values and creates an empty
 * RowPackets slot array. ParseRowNum is static, so a caller can read a raw packet's row number, or
 * see that it carries an error payload, before handing it on. ProcessRowPacket checks each row
 * against this header packet's endpoint and payload type, then decodes its 40 big-endian 16-bit
 * values into that row's slice of IntervalData. Rows may arrive in any order, and a repeated row
 * overwrites the earlier one.
 */
using System;
using Galrivan.Mobile.Radio.Diagnostics;

namespace Galrivan.Mobile.Radio.SRead
{
    /// <summary>
    /// Represents an all-intervals response from a T-25 Room Temp or T-144L transceiver.
    /// </summary>
    public sealed class CPAllIntervalsResponsePacket : CPResponsePacketBase
    {
        private const byte ErrorPayloadType = 4;
        private const byte AllIntervalsPayloadType = 3;
        /// <summary>
        /// Each row carries 40 two-byte values, so one row's interval block spans 80 bytes starting
        /// at IntervalIndex.
        /// </summary>
        private const int IntervalsPerRow = 40;

        /// <summary>
        /// Array of SReadPackets representing the response packets from the endpoint.
        /// As the data comes in, the Row Number of the packet is used to place the
        /// packet into the correct row of the array.
        /// </summary>
        public SReadPacket[] RowPackets {get; private set;}

        /// <summary>
        /// The index of the Packet Number of the Secure Table Response Packet
        /// </summary>
        private int PacketNumberIndex => this.PayloadStartIndex + 1;

        /// <summary>
        /// Interval values start two bytes into the payload, after the payload type byte and the
        /// packet number byte.
        /// </summary>
        private int IntervalIndex => this.PayloadStartIndex + 2;

        /// <summary>
        /// Initializes a new instance of the CPAllIntervalsResponsePacket class.
        /// </summary>
        /// <param name="data">Received response packet.</param>
        internal CPAllIntervalsResponsePacket(byte[] data)
            : base(data, true)
        {
            byte payloadType = data[this.PayloadStartIndex];
            
            // 24 rows of 40 gives 960 slots; row n fills indices n*40 through n*40+39.
            IntervalData = new ushort[24 * IntervalsPerRow];

            RowPackets = new SReadPacket[24];
            for (int i = 0; i < RowPackets.Length; i++)
            {
                // A null slot marks a row that has not been received yet.
                RowPackets[i] = null;
            }
        }

        /// <summary>
        /// Returns the row number 0 to 23, or 0xFF when the payload type is the error type. Throws
        /// ArgumentException for a packet that is too short, any other payload type, or a row of 24
        /// or more. Secure packets hold the type and row at bytes 18 and 19; other packets hold
        /// them at bytes 12 and 13.
        /// </summary>
        internal static byte ParseRowNum(SReadPacket pkt)
        {
            byte rowNum;
            if (pkt.IsSecureFormat)
            {
                // At least 20 bytes are needed so that index 19, the row byte, exists.
                if (pkt.Data.Length < 20)
                    throw new ArgumentException("Secure table read packet too short");

                byte payloadType = pkt.Data[18];
                if (payloadType == ErrorPayloadType)
                    return 0xff;
                
                if (payloadType != AllIntervalsPayloadType)
                    throw new ArgumentException(string.Format("Invalid decode type in table read response packet: {0}", payloadType));

                rowNum = pkt.Data[19];
                if (rowNum >= 24)
                    throw new ArgumentException("Table read row number out of range");
                return rowNum;
            }

            // At least 14 bytes are needed so that index 13, the row byte, exists.
            if (pkt.Data.Length < 14)
                throw new ArgumentException("Table read packet too short");

            byte payloadType2 = pkt.Data[12];
            
            if (payloadType2 == ErrorPayloadType)
                return 0xff;
            
            if (payloadType2 != AllIntervalsPayloadType)
                throw new ArgumentException(string.Format("Invalid decode type in table read response packet: {0}", payloadType2));

            rowNum = pkt.Data[13];
            if (rowNum >= 24)
                throw new ArgumentException("Table read row number out of range");
            return rowNum;
        }

        internal void ProcessRowPacket(SReadPacket rowPacket)
        {
            // The offset comes from this header packet's layout, so the row packet must use the
            // same secure or non-secure format.
            var packetNumber = rowPacket.Data[this.PacketNumberIndex];

            // Rejecting values of 24 or more keeps destIndex inside IntervalData; a bad row is
            // logged and dropped rather than thrown.
            if (packetNumber >= RowPackets.Length)
            {
                Log.Error($"{nameof(CPAllIntervalsResponsePacket)}", $"Row {packetNumber} out of range");
                return;
            }

            // A row from a different endpoint or endpoint type is ignored, so rows from two
            // endpoints never mix in one result.
            if (rowPacket.EndpointID != this.EndpointID
                || rowPacket.EndpointType != this.EndpointType)
            {
                Log.Error($"{nameof(CPAllIntervalsResponsePacket)}", $"Row {packetNumber} does not match header");
                return;
            }

            byte decodeType = rowPacket.Data[this.PayloadStartIndex];
            if (decodeType != AllIntervalsPayloadType)
            {
                Log.Error($"{nameof(CPAllIntervalsResponsePacket)}", $"Row {packetNumber} has invalid decode type: {decodeType}");
                return;
            }

            // The packet is stored before its values are decoded, so RowPackets and IntervalData
            // are both updated for every accepted row.
            RowPackets[packetNumber] = rowPacket;
            
            //Copy the Interval Data from the received row packet and build the in-memory Interval Data Response
            int ptr = this.IntervalIndex;
            
            for (int i = 0; i < IntervalsPerRow; i++)
            {
                //get the intervals for a day on the list
                int destIndex = (packetNumber * IntervalsPerRow) + i;

                // ptr starts at IntervalIndex and advances by 2 on each pass, so value i is read
                // from bytes IntervalIndex+2i and IntervalIndex+2i+1.
                IntervalData[destIndex] = T25ParsingMethods.UInt16FromBigEndianBytes(rowPacket.Data, ptr);
                ptr += 2;
            }
        }
    }
}
