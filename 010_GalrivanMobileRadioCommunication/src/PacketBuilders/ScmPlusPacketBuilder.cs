/*
 * Serializes an extended reading packet. BuildPacketData chooses between two complete layouts by
 * IsSecureFormat and returns early after the secure one. Both layouts end with only a CRC-16 slot
 * and the diagnostic trailer, with no CRC-32.
 */
using System;

using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.Simulator.PacketBuilders
{
    public class ScmPlusPacketBuilder :
        PacketBuilder<SReadPacket>
    {
        public ScmPlusPacketBuilder()
        {
        }

        public ScmPlusPacketBuilder(EndpointType endpointType, byte subtype = 0) : base(endpointType, subtype)
        {
        }

        #region Properties
        public UInt32 Reading { get; set; }

        public byte LeastSignificantByteTamper { get; set; }

        public byte MostSignificantByteTamper { get; set; }
        #endregion
        
        /// <summary>
        /// The plain path writes the header, packed type, id, the big-endian reading and then the
        /// two tamper bytes, with no time reference.
        /// </summary>
        protected override void BuildPacketData(PacketBuilder<SReadPacket> builder)
        {
            if (IsSecureFormat)
            {
               BuildSecurePacketData(builder);
                return;
            }

            // build packet body
            builder.Append(new byte[] { 0x1B, 0x8A, 0x1E }).
                AppendEndpointType(EndpointType, Subtype).AppendEndpointId(EndpointId).
                AppendReading(Reading).Append(MostSignificantByteTamper).
                Append(LeastSignificantByteTamper).
                AppendCrc16().AppendDiagnosticData();
        }

        /// <summary>
        /// The secure order differs. It writes a 32-bit time reference and a single byte 2 (the int
        /// literal binds to Append(Byte)). The tamper bytes come before the reading, and four zero
        /// CBC-MAC bytes precede the CRC-16.
        /// </summary>
        private void BuildSecurePacketData(PacketBuilder<SReadPacket> builder)
        {
            builder.Append(new byte[] { 0x24, 0x94, 0x5E }).
                AppendEndpointType(EndpointType, Subtype).AppendEndpointId(EndpointId).
                AppendTimeReference32(EndpointTime).Append(2).
                Append(MostSignificantByteTamper).
                Append(LeastSignificantByteTamper).
                AppendReading(Reading).
                AppendCbcMac().
                AppendCrc16().AppendDiagnosticData();
        }

        protected override SReadPacket BuildPacket(Byte[] packetData)
        {
            return new SReadPacket(packetData);
        }
    }
}
