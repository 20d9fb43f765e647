/*
 * Builds simulated TableReadResponsePacket frames for one table row: a row number followed by
 * forty 16-bit interval counts. IsSecureFormat picks between two fixed six-byte prefixes. The
 * secure frame adds a 32-bit time reference and a constant UInt16 0x0002 after the endpoint id,
 * and a CBC-MAC after the counts. Both frames put a 0x03 byte before the row number and end with
 * CRC32, CRC16 and diagnostic data.
 */
using System;
using System.Linq;

using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.Simulator.PacketBuilders
{
    public class TableReadRowPacketBuilder : PacketBuilder<TableReadResponsePacket>
    {
        #region Constructor
        public TableReadRowPacketBuilder() { }

        public TableReadRowPacketBuilder(EndpointType endpointType, byte subtype) :
            base(endpointType, subtype) { }


        #endregion

        #region Properties
        public byte Rownum { get; set; }
        /// <summary>
        /// Needs at least 40 entries, each in 0..65535; only the first 40 are sent.
        /// </summary>
        public int[] IntervalCountData { get; set; }

        #endregion

        #region PacketBuilder Overrides
        /// <summary>
        /// Build Standard SRead Packet Data
        /// </summary>
        protected override void BuildPacketData(PacketBuilder<TableReadResponsePacket> builder)
        {
            if (IsSecureFormat)
            {
                builder.Append(new byte[] { 0x78, 0x98, 0x5D, 0x68, 0x5D, 0x14 })
                       .AppendEndpointType(this.EndpointType, this.Subtype)
                       .AppendEndpointId(this.EndpointId)
                       .AppendTimeReference32(this.EndpointTime)
                       .Append((UInt16)0x0002)
                       .Append((byte)0x03)
                       .Append(this.Rownum);

                // Convert.ToUInt16 throws OverflowException for a negative or over-65535 count
                // instead of wrapping, unlike the (ushort) casts in the interval builders. Fewer
                // than 40 entries throws IndexOutOfRangeException.
                for (int i = 0; i < 40; i++)
                    builder.Append(Convert.ToUInt16(IntervalCountData[i]));

                if (this.IsSecureFormat)
                    builder.AppendCbcMac();

                builder.AppendCrc32()
                       .AppendCrc16()
                       .AppendDiagnosticData();

            }
            else
            {
                builder.Append(new byte[] { 0x6E, 0x82, 0x1D, 0x5E, 0x00, 0x14 })
                       .AppendEndpointType(this.EndpointType, this.Subtype)
                       .AppendEndpointId(this.EndpointId)
                       .Append((byte)0x03)
                       .Append(this.Rownum);

                // The plain row carries no time reference and no MAC, only the 0x03 byte, the row
                // number and the same 40 counts.
                for (int i = 0; i < 40; i++)
                    builder.Append(Convert.ToUInt16(IntervalCountData[i]));

                builder.AppendCrc32()
                       .AppendCrc16()
                       .AppendDiagnosticData();
            }
        }
        protected override TableReadResponsePacket BuildPacket(byte[] packetData)
        {
            return new TableReadResponsePacket(packetData);
        }

        #endregion
    }
}
