/*
 * Serializes a compact reading packet in one fixed layout that ignores IsSecureFormat and writes
 * no CRC-32. After two fixed bytes it bit-packs the endpoint id, tamper and type bits, then writes
 * the reading and the id as 24-bit big-endian values. A two-byte CRC-16 slot and the diagnostic
 * trailer follow.
 */
using System;

using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.Simulator.PacketBuilders
{
    public class ScmPacketBuilder :
        PacketBuilder<SReadPacket>
    {
        public ScmPacketBuilder()
        {
        }

        public ScmPacketBuilder(EndpointType endpointType) : base(endpointType)
        {
        }

        #region Properties
        public uint Reading { get; set; }

        public byte LeastSignificantByteTamper { get; set; }

        public byte MostSignificantByteTamper { get; set; }
        #endregion

        /// <summary>
        /// Shift binds before &amp;, so the third byte holds EndpointId bits 24-25 moved to bits
        /// 1-2; 0x03000000 gives 6. The fourth byte packs tamper low bits into bits 6-7 and 0-1
        /// around the type's low nibble in bits 2-5, so 1, 0x7 and 2 give 0x5E. The reading and the
        /// id keep only their low 24 bits.
        /// </summary>
        protected override void BuildPacketData(PacketBuilder<SReadPacket> builder)
        {
            // build packet body
            builder.Append(new byte[] { 0x17, 0x80,
                (byte)((EndpointId & 0x3 << 24) >> 23),
                (byte)((MostSignificantByteTamper & 0x03) << 6 | ((byte)EndpointType & 0x0F) << 2 | (LeastSignificantByteTamper & 0x03)),
                (byte)((Reading & 0x00FF0000) >> 16),
                (byte)((Reading & 0x0000FF00) >> 8),
                (byte)(Reading & 0x000000FF),
                (byte)((EndpointId & 0x00FF0000) >> 16),
                (byte)((EndpointId & 0x0000FF00) >> 8),
                (byte)(EndpointId & 0x000000FF)
            }).AppendCrc16().AppendDiagnosticData();
        }

        protected override SReadPacket BuildPacket(Byte[] packetData)
        {
            return new SReadPacket(packetData);
        }
    }
}
