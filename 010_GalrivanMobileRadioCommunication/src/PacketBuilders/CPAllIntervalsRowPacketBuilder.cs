/*
 * Writes one row of CP all-intervals data: an outer header chosen by IsSecureFormat, the row
 * number, then exactly 40 interval values as 16-bit numbers, then the integrity trailers. A caller
 * sending several rows sets RowNum and IntervalData and builds once per row. BuildPacket wraps the
 * result in a CPAllIntervalsResponsePacket, the same packet type the header builder produces.
 */
using System;
using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.Simulator.PacketBuilders
{
    public class CPAllIntervalsRowPacketBuilder : PacketBuilder<CPAllIntervalsResponsePacket>
    {
		public CPAllIntervalsRowPacketBuilder() : base() { }

		public CPAllIntervalsRowPacketBuilder(EndpointType endpointType, byte subtype) : base(endpointType, subtype) { }

		public byte RowNum { get; set; }
        /// <summary>
        /// Must hold at least 40 entries, each from 0 to 65535: entries from index 40 on are
        /// ignored, a shorter array throws IndexOutOfRangeException, and Convert.ToUInt16 throws
        /// OverflowException on negative or larger values.
        /// </summary>
        public int[] IntervalData { get; set; }
        
        protected override void BuildPacketData(PacketBuilder<CPAllIntervalsResponsePacket> builder)
        {

            if (IsSecureFormat)
            {
                builder.Append((byte)0x78)	// # Bytes: + 16 byte sequence header
                    .Append((byte)0x98)	// MAC CMD: Cellbelt, secure
                    .Append((byte)0x5D)	// Payload Len
                    .Append((byte)0x68)	// Command
                    .Append((byte)0x5D)	// Format
                    .Append((byte)0x14)	// 20
                    .AppendEndpointType(EndpointType, Subtype)
                    .AppendEndpointId(EndpointId)
                    .AppendTimeReference32(EndpointTime)
                    .Append((ushort)2) // PCP client ID = 0x0002
                    .Append((byte)03) // Interval data rows
                    .Append(RowNum);
                    // The count is fixed at 40 rather than taken from IntervalData.Length, so the
                    // body is the same size on every call, matching the constant leading header
                    // bytes.
                    for (int idx = 0; idx < 40; idx++)
                    {
                        builder.Append(Convert.ToUInt16(IntervalData[idx]));
                    }
                if (IsSecureFormat)
			    {
				   builder.AppendCbcMac();
			    }
                builder.AppendCrc32()
                    .AppendCrc16()
                    .AppendDiagnosticData();
            }
            else
            {
                builder.Append((byte)0x6E)	// Length of command
                    .Append((byte)0x82)	// Command (MAC_CMD_CELLBELT)
                    .Append((byte)0x1D)	// Packet Payload Length
                    .Append((byte)0x5E)	// Command
                    .Append((byte)0x00)	// Subcommand
                    .Append((byte)0x14)	// 20
                    .AppendEndpointType(EndpointType, Subtype)
                    .AppendEndpointId(EndpointId)
                    .Append((byte)03) // Interval data rows
                    .Append(RowNum);
                    // The plain layout writes the same 40 values, but it has no endpoint time or
                    // client ID before RowNum and no CBC-MAC before the CRCs.
                    for (int idx = 0; idx < 40; idx++)
                    {
                        builder.Append(Convert.ToUInt16(IntervalData[idx]));
                    }
                   builder.AppendCrc32()
                    .AppendCrc16()
                    .AppendDiagnosticData();
            }
        }

        protected override CPAllIntervalsResponsePacket BuildPacket(byte[] packetData)
        {
            return new CPAllIntervalsResponsePacket(packetData);

        }
    }
}
