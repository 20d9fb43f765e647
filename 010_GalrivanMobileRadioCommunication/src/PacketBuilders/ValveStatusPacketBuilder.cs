/*
 * Builds a simulated valve status response and wraps the bytes in GGRDValveStatusResponsePacket.
 * The response reports the last action command, its subcommand ID and response code, the current
 * valve status and when the last command ran. The last-command values are public fields rather
 * than properties and must be set along with ValveStatus before building. IsSecureFormat picks
 * between two headers, and both are followed by the same body.
 */
using System;
using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.Simulator.PacketBuilders
{
    public class ValveStatusPacketBuilder : PacketBuilder<GGRDValveStatusResponsePacket>
    {
        public GGRDActionSubcommands LastActionCommand;
        public FlowSettingsSubcommandRequest LastSubCommandID;
        public PassFailErrorCode LastResponseCode;
        /// <summary>
        /// Unless set, this stays DateTime.MinValue and is still converted by
        /// ToRelativeTimeReference32 into the body.
        /// </summary>
        public DateTime LastCommandDateTime;

        public ValveStatusPacketBuilder()
            : base()
        {
        }

        public ValveStatusPacketBuilder(EndpointType endpointType, byte subtype)
            : base(endpointType, subtype)
        {
        }

        public GGRDValveStatus ValveStatus { get; set; }

        protected override void BuildPacketData(PacketBuilder<GGRDValveStatusResponsePacket> builder)
        {
            // Both branches write the same seven-part body in the same order. The secure one also
            // puts a 32-bit time reference and the bytes 0x00, 0x02 ahead of the 0x08 that starts
            // the body.
            if (IsSecureFormat)
            {
                builder
                    .Append(0x30, 0x98, 0x5D, 0x20, 0x00, 0x7A)
                    .AppendEndpointType(EndpointType, Subtype)
                    .AppendEndpointId(EndpointId)
                    .AppendTimeReference32(EndpointTime)
                    .Append(0x00, 0x02, 0x08)
                    .Append((byte)LastActionCommand)
                    .Append((byte)LastSubCommandID)
                    .Append((byte)LastResponseCode)
                    .Append(0x00)
                    .Append((byte)ValveStatus)
                    .Append(LastCommandDateTime.ToRelativeTimeReference32());
            }
            else
            {
                builder
                    .Append(0x26, 0x82, 0x1D, 0x16, 0x00, 0x7A)
                    .AppendEndpointType(EndpointType, Subtype)
                    .AppendEndpointId(EndpointId)
                    .Append(0x08)
                    .Append((byte)LastActionCommand)
                    .Append((byte)LastSubCommandID)
                    .Append((byte)LastResponseCode)
                    .Append(0x00)
                    .Append((byte)ValveStatus)
                    .Append(LastCommandDateTime.ToRelativeTimeReference32());
            }

            // The CBC-MAC is added only in secure format, ahead of the CRCs and diagnostic data.
            if (IsSecureFormat)
            {
                builder.AppendCbcMac();
            }

            builder
                .AppendCrc32()
                .AppendCrc16()
                .AppendDiagnosticData();
        }

        protected override GGRDValveStatusResponsePacket BuildPacket(byte[] packetData)
        {
            return new GGRDValveStatusResponsePacket(packetData);
        }
    }
}
