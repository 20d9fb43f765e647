/*
 * Writes a fixed-size CP all-intervals header response: an outer header whose layout depends on
 * IsSecureFormat, then a short body of row count, device class, reading time and device ID, then
 * the integrity trailers. The body fields come from the properties below and must be set before
 * the base builder calls BuildPacketData. BuildPacket then wraps the finished bytes in a
 * CPAllIntervalsResponsePacket.
 */
using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.Simulator.PacketBuilders
{
	public class CPAllIntervalsHeaderPacketBuilder : PacketBuilder<CPAllIntervalsResponsePacket>
	{
        public DeviceClass DeviceClass { get; set; } = DeviceClass.CUMECELL;
        /// <summary>
        /// The default is taken once when the builder is constructed, not when the packet is built,
        /// so a builder reused later still stamps its creation time unless this is set.
        /// </summary>
        public System.DateTime ReadingDateTime { get; set; } = System.DateTime.UtcNow;
		
		public CPAllIntervalsHeaderPacketBuilder() : base() { }

		public CPAllIntervalsHeaderPacketBuilder(EndpointType endpointType, byte subtype) : base(endpointType, subtype) { }

        /// <summary>
        /// Appended right after the reading time in both layouts.
        /// </summary>
        public uint DeviceId { get; set; }

        protected override void BuildPacketData(PacketBuilder<CPAllIntervalsResponsePacket> builder)
        {

            // The secure layout adds the endpoint time and a two-byte client ID after the endpoint
            // ID, and puts a CBC-MAC ahead of the CRCs; the plain layout has none of these.
            if (IsSecureFormat)
            {
                builder.Append((byte)0x2E)	// # Bytes: + 16 byte sequence header
                    .Append((byte)0x98)	// MAC CMD: Cellbelt, secure
                    .Append((byte)0x5D)	// Payload Len
                    .Append((byte)0x1E)	// Command
                    .Append((byte)0x78)	// Format
                    .Append((byte)0x14)	// 20
                    .AppendEndpointType(EndpointType, Subtype)
                    .AppendEndpointId(EndpointId)
                    .AppendTimeReference32(EndpointTime)
                    .Append((ushort)2); // PCP client ID = 0x0002

                builder.Append((byte)04) // Interval data rows
                    .Append((byte)DeviceClass)
                    .Append(ReadingDateTime.ToRelativeTimeReference32())
                    .Append(DeviceId)
                    .AppendCbcMac()
                    .AppendCrc32()
                    .AppendCrc16()
                    .AppendDiagnosticData();
            }
            else
            {
                builder.Append((byte)0x26)	// Length of command
                    .Append((byte)0x82)	// Command (MAC_CMD_CELLBELT)
                    .Append((byte)0x1D)	// Packet Payload Length
                    .Append((byte)0x16)	// Command
                    .Append((byte)0x00)	// Subcommand
                    .Append((byte)0x14)	// 20
                    .AppendEndpointType(EndpointType, Subtype)
                    .AppendEndpointId(EndpointId)
                    .Append((byte)04) // Interval data rows
                    .Append((byte)DeviceClass)
                    .Append(ReadingDateTime.ToRelativeTimeReference32())
                    .Append(DeviceId)
                    .AppendCrc32()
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
