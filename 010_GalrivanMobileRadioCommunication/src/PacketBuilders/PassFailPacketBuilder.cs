/*
 * Serializes a pass/fail response in a single layout that ignores IsSecureFormat. It writes a
 * fixed header, the packed endpoint type and id, then the error code and downlink message number
 * as one byte each. The zero CRC fields and the diagnostic trailer close it.
 */
using System;

using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.Simulator.PacketBuilders
{
    public class PassFailPacketBuilder :
        PacketBuilder<PassFailResponsePacket>
    {
        public PassFailPacketBuilder()
        {
        }

        public PassFailPacketBuilder(EndpointType endpointType, byte subtype) : base(endpointType, subtype) { }

        #region Properties
        public PassFailErrorCode PassFailCode { get; set; }

        /// <summary>
        /// Written as a single byte directly after the error code.
        /// </summary>
        public byte DownlinkMessageNum { get; set; }
        #endregion

        protected override void BuildPacketData(PacketBuilder<PassFailResponsePacket> builder)
        {
            builder.Append(new byte[] { 0x1E, 0x82, 0x1D, 0x0E, 0x00, 0x4C }).
                AppendEndpointType(EndpointType, Subtype).AppendEndpointId(EndpointId).
                Append((byte)PassFailCode).Append(DownlinkMessageNum).
                AppendCrc32().AppendCrc16().AppendDiagnosticData();
        }

        protected override PassFailResponsePacket BuildPacket(Byte[] packetData)
        {
            return new PassFailResponsePacket(packetData);
        }
    }
}
