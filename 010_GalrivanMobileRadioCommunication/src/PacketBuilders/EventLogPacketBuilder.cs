/*
 * Serializes an event-log response. ToPacket in PacketBuilder<T> writes the start byte first.
 * BuildPacketData then writes a fixed header, the packed endpoint type and id, and sixteen
 * big-endian words of log data. It closes with the zero-filled integrity fields and the diagnostic
 * trailer. IsSecureFormat selects a longer header carrying a 32-bit time reference and a 16-bit 2,
 * and adds the four-byte CBC-MAC slot ahead of the CRCs.
 */
using System;

using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.Simulator.PacketBuilders
{
    public class EventLogPacketBuilder :
        PacketBuilder<EventLogResponsePacket>
    {
        public EventLogPacketBuilder()
        {
        }

        public EventLogPacketBuilder(EndpointType endpointType, byte subtype) : base(endpointType, subtype)
        {
        }

        /// <summary>
        /// Must hold at least 16 entries; only the first 16 are written, and a null or shorter
        /// array makes BuildPacketData throw.
        /// </summary>
        public UInt16[] EventLogData { get; set; }

        protected override void BuildPacketData(PacketBuilder<EventLogResponsePacket> builder)
        {
            // build packet body
            if (IsSecureFormat)
            {
                builder.Append(new byte[] { 0x46, 0x98, 0x5D, 0x36, 0x00, 0x4E }).
                    AppendEndpointType(EndpointType, Subtype).
                    AppendEndpointId(EndpointId).AppendTimeReference32(EndpointTime).
                    Append((UInt16)2);
            }
            else
            {
                builder.Append(new byte[] { 0x3C, 0x82, 0x1D, 0x2C, 0x00, 0x4E }).
                    AppendEndpointType(EndpointType, Subtype).
                    AppendEndpointId(EndpointId);
            }
            // append 16 word event log
            for (var i = 0; i < 16; i++)
            {
                // Each word goes out high byte first, so 0x1234 adds 0x12 then 0x34, giving 32
                // bytes of log data in all.
                builder.Append(EventLogData[i]);
            }
            if (IsSecureFormat)
            {
                builder.AppendCbcMac();
            }
            // append crc
            builder.AppendCrc32().AppendCrc16().AppendDiagnosticData();
        }

        protected override EventLogResponsePacket BuildPacket(Byte[] packetData)
        {
            return new EventLogResponsePacket(packetData);
        }
    }
}
