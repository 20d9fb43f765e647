/*
 * Serializes a long-format interval response for one channel. Both constructors set IsLongFormat,
 * so ToPacket starts the packet with 0x48. BuildPacketData writes a header chosen by
 * IsSecureFormat, the packed endpoint type and id, a block of meter settings and 39 three-byte
 * interval counts. The 32-bit time reference sits right after the id in the secure layout and
 * after the intervals in the plain one. Only the secure layout adds the CBC-MAC slot before the
 * CRC fields and diagnostic trailer.
 */
using System;

using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.Simulator.PacketBuilders
{
    public class FortyDailyChannelIntervalPacketBuilder :
        PacketBuilder<FortyDailyChannelIntervalsResponsePacket>
    {
        public FortyDailyChannelIntervalPacketBuilder()
            { IsLongFormat = true; }

        public FortyDailyChannelIntervalPacketBuilder(EndpointType endpointType, byte subtype)
            : base(endpointType, subtype) { IsLongFormat = true; }

        #region Properties
        public IntervalDataType DataType { get; set; }

        public DeviceClass MeterDeviceClass { get; set; }

        public CBEnergyType EnergyDemandUnit { get; set; }

        public RolloverCode RolloverCodeValue { get; set; }

        public bool IsSignedIntervals { get; set; }

        public UInt16 PulseConstant { get; set; }

        public UInt32 EnergyConsumption { get; set; }

        public IntervalType IntervalLength { get; set; }

        public int Channel { get; set; }

        public int[] IntervalCountData { get; set; }
        #endregion

        protected override void BuildPacketData(PacketBuilder<FortyDailyChannelIntervalsResponsePacket> builder)
        {
            // build packet body
            if (IsSecureFormat)
            {
                builder.Append(new byte[] { 0x00, 0xA7, 0x98, 0x7D, 0x00, 0x95,
                                            0x31, 0xEC, 0x29 });
            }
            else
            {
                builder.Append(new byte[] { 0x00, 0xA1, 0x82, 0x3D, 0x00, 0x8F,
                                            0x82, 0x97, 0x29 });
            }

            builder.AppendEndpointType(EndpointType, Subtype).
                AppendEndpointId(EndpointId);
            if (IsSecureFormat)
            {
                // Secure layout only: after the time reference come two single zero bytes, because
                // an int literal binds to Append(Byte).
                builder.AppendTimeReference32(EndpointTime).Append(0).Append(0);
            }

            // The flag byte puts EnergyDemandUnit in bits 4-7, RolloverCodeValue from bit 1 and
            // IsSignedIntervals in bit 0. For example, unit 2, rollover 3 and signed give 0x20 |
            // 0x06 | 0x01 = 0x27. PulseConstant and EnergyConsumption go out big-endian. The last
            // byte puts IntervalLength in the high nibble and Channel in the low one. Channel is
            // not masked, so a value above 15 spills into the IntervalLength bits.
            builder.Append((byte)DataType).
                Append((byte)MeterDeviceClass).
                Append((byte)((byte)EnergyDemandUnit << 4 | (byte)RolloverCodeValue << 1 | Convert.ToByte(IsSignedIntervals))).
                Append(PulseConstant).
                Append(EnergyConsumption).
                Append((byte)((byte)IntervalLength << 4 | (byte)Channel));

            // IntervalCountData needs at least 39 entries. Each becomes three bytes, bits 16-23
            // and then the low 16 bits big-endian, so 0x012345 gives 01 23 45. Bits above 23 are
            // dropped.
            for (var i = 0; i < 39; i++)
            {
                builder.Append((byte)((IntervalCountData[i] & 0x00FF0000) >> 16));
                builder.Append((UInt16)(IntervalCountData[i] & 0xFFFF));
            }

            // In the plain layout the time reference comes after the intervals rather than after
            // the endpoint id.
            if (!IsSecureFormat)
                builder.AppendTimeReference32(EndpointTime);

            if (IsSecureFormat)
                builder.AppendCbcMac();

            builder.AppendCrc32().AppendCrc16().AppendDiagnosticData();
        }

        protected override FortyDailyChannelIntervalsResponsePacket BuildPacket(Byte[] packetData)
        {
            return new FortyDailyChannelIntervalsResponsePacket(packetData);
        }
    }
}
