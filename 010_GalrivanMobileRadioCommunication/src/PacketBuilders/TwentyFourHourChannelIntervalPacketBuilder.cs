/*
 * Builds simulated TwentyFourHourlyChannelIntervalsResponsePacket frames holding one channel's 24
 * or 96 interval counts. BuildPacketData picks one of four fixed prefixes from IsSecureFormat and
 * IsLongFormat. It then writes the endpoint type and id, a descriptor and the interval values. The
 * descriptor holds the data type, meter class, two packed flag bytes, pulse constant and energy
 * consumption. Secure frames put a 32-bit time reference and two zero bytes before the descriptor
 * and a CBC-MAC after the intervals. Plain frames put the time reference after the intervals. Both
 * end with CRC32, CRC16 and diagnostic data.
 */
using System;
using System.Linq;

using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.Simulator.PacketBuilders
{
    public class TwentyFourHourChannelIntervalPacketBuilder : PacketBuilder<TwentyFourHourlyChannelIntervalsResponsePacket>
    {
        #region Constructor
        public TwentyFourHourChannelIntervalPacketBuilder() { }

        /// <summary>
        /// Stores the data type; for Group45InterruptLogging it also sets IsLongFormat, which
        /// decides the prefix below. The parameterless constructor sets neither.
        /// </summary>
        public TwentyFourHourChannelIntervalPacketBuilder(EndpointType endpointType, byte subtype, IntervalDataType intervalDataType)
            : base(endpointType, subtype)
        {
            this.DataType = intervalDataType;
            if (intervalDataType == IntervalDataType.Group45InterruptLogging)
            {
                IsLongFormat = true; // Can only be done in long format
            }
        }

        #endregion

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

        #region PacketBuilder Overrides
        /// <summary>
        /// Build Standard SRead Packet Data
        /// </summary>
        protected override void BuildPacketData(PacketBuilder<TwentyFourHourlyChannelIntervalsResponsePacket> builder)
        {
            byte[] goarray;

            // Long format uses a nine-byte prefix and short format a six-byte one, each in a
            // secure and a plain version, all appended unchanged. Unlike the table-read channel
            // builder, IntervalLength does not affect the prefix here.
            if (IsSecureFormat)
            {
                if (this.IsLongFormat)
                {
                    goarray = new byte[] { 0x00, 0xF2, 0x98, 0x7D, 0x00, 0xE0, 0x1F, 0xDE, 0x29 };
                }
                else
                {
                    goarray = new byte[] { 0x60, 0x98, 0x5D, 0x50, 0xB3, 0x29 };
                }
            }
            else
            {
                if (this.IsLongFormat)
                {
                    goarray = new byte[] { 0x00, 0xEC, 0x82, 0x3D, 0x00, 0xDA, 0x88, 0xC7, 0x29 };
                }
                else
                {
                    goarray = new byte[] { 0x5A, 0x82, 0x1D, 0x4A, 0xB3, 0x29 };
                }
            }

            builder.Append(goarray)
                   .AppendEndpointType(this.EndpointType, this.Subtype)
                   .AppendEndpointId(this.EndpointId);

            if (IsSecureFormat)
                builder.AppendTimeReference32(EndpointTime).Append((byte)0x00).Append((byte)0x00);

            builder.Append((byte)this.DataType)
                   .Append((byte)this.MeterDeviceClass)
                   .Append((byte)((byte)((byte)this.EnergyDemandUnit << 4) |
                                  (byte)((byte)this.RolloverCodeValue << 1) |
                                         Convert.ToByte(this.IsSignedIntervals)))
                   .Append(this.PulseConstant)
                   .Append(this.EnergyConsumption)
                   .Append((byte)((byte)((byte)this.IntervalLength << 4) |
                                  (byte)this.Channel));

            // Hourly sends 24 values and every other length sends 96. The (ushort) cast keeps the
            // low 16 bits, so -1 is sent as 0xFFFF. An array shorter than the count throws
            // IndexOutOfRangeException.
            for (int i = 0; i < (IntervalLength == IntervalType.Hourly ? 24 : 96); i++)
                builder.Append((ushort)IntervalCountData[i]);

            // Plain frames put the 32-bit time reference after the intervals; secure frames
            // already carry it after the endpoint id and add a CBC-MAC before the CRCs instead.
            if (!IsSecureFormat)
                builder.AppendTimeReference32(EndpointTime);

            if (IsSecureFormat)
                builder.AppendCbcMac();

            builder.AppendCrc32()
                   .AppendCrc16()
                   .AppendDiagnosticData();
        }

        protected override TwentyFourHourlyChannelIntervalsResponsePacket BuildPacket(byte[] packetData)
        {
            return new TwentyFourHourlyChannelIntervalsResponsePacket(packetData);
        }

        #endregion
    }
}
