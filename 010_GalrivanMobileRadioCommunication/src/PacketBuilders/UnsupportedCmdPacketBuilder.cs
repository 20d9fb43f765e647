/*
 * Builds a simulated unsupported-command response whose only body byte is DownlinkMessageNum,
 * framed as secure or plain by IsSecureFormat and wrapped in UnsupportedCmdResponsePacket.
 */
using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.Simulator.PacketBuilders
{
    public class UnsupportedCmdPacketBuilder : PacketBuilder<UnsupportedCmdResponsePacket>
    {
        public UnsupportedCmdPacketBuilder()
            : base()
        {
        }

        public UnsupportedCmdPacketBuilder(EndpointType endpointType, byte subtype)
            : base(endpointType, subtype)
        {
        }

        public byte DownlinkMessageNum { get; set; }

        protected override void BuildPacketData(PacketBuilder<UnsupportedCmdResponsePacket> builder)
        {
            // The secure header adds a 32-bit time reference and a two-byte 0x02 after the
            // endpoint ID. The plain header stops at the endpoint ID, and that format carries no
            // time anywhere.
            if (IsSecureFormat)
            {
                builder
                    .Append(0x27, 0x98, 0x5D, 0x17, 0x00, 0x9C)
                    .AppendEndpointType(EndpointType, Subtype)
                    .AppendEndpointId(EndpointId)
                    .AppendTimeReference32(EndpointTime)
                    .Append((ushort)0x02);
            }
            else
            {
                builder
                    .Append(0x1D, 0x82, 0x1D, 0x0D, 0x00, 0x9C)
                    .AppendEndpointType(EndpointType, Subtype)
                    .AppendEndpointId(EndpointId);
            }

            builder
                .Append(DownlinkMessageNum);

            // Only secure packets get a CBC-MAC, placed before the two CRCs and the diagnostic
            // data that close every packet.
            if (IsSecureFormat)
            {
                builder.AppendCbcMac();
            }

            builder
                .AppendCrc32()
                .AppendCrc16()
                .AppendDiagnosticData();
        }

        protected override UnsupportedCmdResponsePacket BuildPacket(byte[] packetData)
        {
            return new UnsupportedCmdResponsePacket(packetData);
        }
    }
}
