/*
 * Builds the bytes of a simulated twenty-four-hourly response: a historic reading, a packed
 * rate/rollover byte, a pressure compensation factor and 24 interval counts, wrapped by
 * BuildPacket in TwentyFourHourlyResponsePacket. IsSecureFormat picks the framing, and
 * IsCompressed picks the header bytes and the width of each count. The order of the Append calls
 * is the byte layout of the packet.
 */
using System.Linq;
using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.Simulator.PacketBuilders
{
    public class TwentyFourHourlyPacketBuilder : PacketBuilder<TwentyFourHourlyResponsePacket>
    {
        public TwentyFourHourlyPacketBuilder()
            : base()
        {
        }

        public TwentyFourHourlyPacketBuilder(EndpointType endpointType, byte subtype)
            : base(endpointType, subtype)
        {
        }

        public uint HistoricReading { get; set; }

        public CountRate CountRate { get; set; }

        public RolloverCode RolloverCode { get; set; }

        public ushort PressureCompensationFactor { get; set; }

        public int[] IntervalCountData { get; set; }

        /// <summary>
        /// Defaults to the uncompressed layout, where each interval count takes two bytes instead
        /// of one.
        /// </summary>
        public bool IsCompressed { get; set; } = false;

        protected override void BuildPacketData(PacketBuilder<TwentyFourHourlyResponsePacket> builder)
        {
            if (IsSecureFormat)
            {
                // Each of the four combinations of IsSecureFormat and IsCompressed gets its own
                // payload type and subtype bytes in the header.
                byte payloadType = IsCompressed ? (byte)0x46 : (byte)0x5E;
                byte payloadSubType = IsCompressed ? (byte)0x30 : (byte)0x48;

                builder
                    .Append(payloadType, 0x98, 0x5D, payloadSubType, 0x00, 0x15)
                    .AppendEndpointType(EndpointType, Subtype)
                    .AppendEndpointId(EndpointId)
                    .AppendTimeReference32(EndpointTime)
                    .Append((ushort)0x02);
            }
            else
            {
                byte payloadType = IsCompressed ? (byte)0x3E : (byte)0x56;
                byte payloadSubType = IsCompressed ? (byte)0x2E : (byte)0x46;

                builder
                    .Append(payloadType, 0x82, 0x1D, payloadSubType, 0x00, 0x15)
                    .AppendEndpointType(EndpointType, Subtype)
                    .AppendEndpointId(EndpointId);
            }

            // The byte after the code byte puts CountRate from bit 4 up and RolloverCode from bit
            // 1 up; for example, CountRate 2 and RolloverCode 3 give 0x20 | 0x06 = 0x26.
            builder
                .Append(IsCompressed ? (byte)0x23 : (byte)0x04)
                .Append((byte)(((byte)CountRate << 4) | ((byte)RolloverCode << 1) | (PressureCompensationFactor & 0x10000) >> 16))
                .Append(PressureCompensationFactor)
                .AppendReading(HistoricReading);

            // Reads exactly 24 entries, so IntervalCountData must hold at least 24 values. In the
            // default unchecked context the casts keep only the low bits, so a count of 300 is
            // written as 44 when compressed.
            for (int interval = 0; interval < 24; interval++)
            {
                if (IsCompressed)
                {
                    builder.Append((byte)IntervalCountData[interval]);
                }
                else
                {
                    builder.Append((ushort)IntervalCountData[interval]);
                }
            }

            // The plain format carries the endpoint time after the counts, while the secure format
            // already put a 32-bit time reference in its header.
            if (!IsSecureFormat)
            {
                builder.AppendTimeReference(EndpointTime);
            }

            if (IsSecureFormat)
            {
                builder.AppendCbcMac();
            }

            // Both formats end with CRC-32, CRC-16 and diagnostic data, after the MAC in the
            // secure case.
            builder
                .AppendCrc32()
                .AppendCrc16()
                .AppendDiagnosticData();
        }

        protected override TwentyFourHourlyResponsePacket BuildPacket(byte[] packetData)
        {
            return new TwentyFourHourlyResponsePacket(packetData);
        }
    }
}
