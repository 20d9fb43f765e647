/*
 * Serializes a reading-plus-tamper response whose field order depends on IsSecureFormat. The
 * secure layout writes a 32-bit time reference, a zero byte and a 2, then the two tamper bytes and
 * the reading, and adds the CBC-MAC slot. The plain layout writes the reading, a 16-bit time
 * reference and then the tamper bytes. Both end with the zero CRC fields and the diagnostic
 * trailer.
 */
using System;

using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.Simulator.PacketBuilders
{
    public class MimoPacketBuilder :
        PacketBuilder<MimoResponsePacket>
    {
        public MimoPacketBuilder()
        {
        }

        public MimoPacketBuilder(EndpointType endpointType, byte subtype) : base(endpointType, subtype)
        {
        }

        #region Properties
        public UInt32 MimoReading { get; set; }

        public byte LeastSignificantByteTamper { get; set; }

        public byte MostSignificantByteTamper { get; set; }
        #endregion

        protected override void BuildPacketData(PacketBuilder<MimoResponsePacket> builder)
        {
            // build packet body
            if (IsSecureFormat)
            {
                // Append(0) and Append(2) bind to Append(Byte), so each adds a single byte. In
                // both layouts the most significant tamper byte precedes the least significant
                // one.
                builder.Append(new byte[] { 0x2C, 0x98, 0x5D, 0x1C, 0x00, 0x12 }).
                    AppendEndpointType(EndpointType, Subtype).AppendEndpointId(EndpointId).
                    AppendTimeReference32(EndpointTime).Append(0).Append(2).
                    Append(MostSignificantByteTamper).Append(LeastSignificantByteTamper).
                    AppendReading(MimoReading);
            }
            else
            {

                builder.Append(new byte[] { 0x24, 0x82, 0x1D, 0x14, 0x00, 0x12 }).
                    AppendEndpointType(EndpointType, Subtype).AppendEndpointId(EndpointId).
                    AppendReading(MimoReading).AppendTimeReference(EndpointTime).
                    Append(MostSignificantByteTamper).Append(LeastSignificantByteTamper);
            }

            if (IsSecureFormat)
            {
                builder.AppendCbcMac();
            }

            builder.AppendCrc32().AppendCrc16().AppendDiagnosticData();
        }

        protected override MimoResponsePacket BuildPacket(Byte[] packetData)
        {
            return new MimoResponsePacket(packetData);
        }
    }
}
