/*
 * Serializes a forty-interval daily response whose interval width depends on IsCompressed. That
 * flag changes the first header byte, the format byte written after the endpoint id, and whether
 * each of the 40 counts takes one byte or two. IsSecureFormat picks a header with a 32-bit time
 * reference and ends the body with the CBC-MAC slot. The plain layout ends the body with a 16-bit
 * time reference instead. Both finish with the CRC fields and the diagnostic trailer.
 */
using System;

using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.Simulator.PacketBuilders
{
    public class FortyDailyPacketBuilder :
        PacketBuilder<FortyDailyResponsePacket>
    {
        public FortyDailyPacketBuilder()
        {
        }

        public FortyDailyPacketBuilder(EndpointType endpointType, byte subtype) : base(endpointType, subtype)
        {
        }

        #region Properties
        public UInt32 CurrentReading { get; set; }

        public CountRate CountRate { get; set; }

        public RolloverCode RolloverCode { get; set; }

        /// <summary>
        /// Treated as a 17-bit value: bit 16 goes into the flag byte and the low 16 bits follow it,
        /// while higher bits are dropped.
        /// </summary>
        public UInt32 PressureCompensationFactor { get; set; }

        public int[] IntervalCountData { get; set; }

        public bool IsCompressed { get; set; }
        #endregion

        protected override void BuildPacketData(PacketBuilder<FortyDailyResponsePacket> builder)
        {
            // build packet body
            if (IsSecureFormat)
            {
                builder.Append(new byte[] { (byte)(IsCompressed ? 0x56 : 0x7E), 0x98, 0x5D, 0x6E, 0xB5, 0x13 }).
                    AppendEndpointType(EndpointType, Subtype).
                    AppendEndpointId(EndpointId).AppendTimeReference32(EndpointTime).
                    Append((UInt16)2);
            }
            else
            {
                builder.Append(new byte[] { (byte)(IsCompressed ? 0x4E : 0x76), 0x82, 0x1D, 0x66, 0x00, 0x13 }).
                    AppendEndpointType(EndpointType, Subtype).
                    AppendEndpointId(EndpointId);
            }
            // The flag byte packs CountRate from bit 4, RolloverCode from bit 1 and bit 16 of
            // PressureCompensationFactor in bit 0. For example, factor 0x1ABCD sets bit 0 and is
            // then followed by 0xAB 0xCD. The reading comes next as four big-endian bytes.
            builder.Append(IsCompressed ? (byte)0x21 : (byte)0x01).
                Append((byte)((byte)((byte)CountRate << 4) | (byte)((byte)RolloverCode << 1) | (byte)((PressureCompensationFactor & 0x10000) >> 16))).
                Append((UInt16)(PressureCompensationFactor & 0xFFFF)).
                AppendReading(CurrentReading);
            // IntervalCountData needs 40 entries. Compressed output keeps only the low 8 bits of
            // each (40 bytes); otherwise the low 16 bits go out high byte first (80 bytes).
            for (var i = 0; i < 40; i++)
            {
                if (IsCompressed)
                    builder.Append((byte)IntervalCountData[i]);
                else
                    builder.Append((UInt16)IntervalCountData[i]);
            }
            if (!IsSecureFormat)
                builder.AppendTimeReference(EndpointTime);
            else
            {
                builder.AppendCbcMac();
            }
            builder.AppendCrc32().AppendCrc16().AppendDiagnosticData();
        }

        protected override FortyDailyResponsePacket BuildPacket(Byte[] packetData)
        {
            return new FortyDailyResponsePacket(packetData);
        }
    }
}
