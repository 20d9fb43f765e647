/*
 * Builds simulated TableReadChannelIntervalsResponsePacket frames that hold one channel's interval
 * counts. BuildPacketData picks a fixed nine-byte prefix from IsSecureFormat and IntervalLength,
 * then writes the endpoint type and id, a descriptor, and 960 or 3840 16-bit interval values. The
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
    public class TableReadChannelIntervalPacketBuilder : PacketBuilder<TableReadChannelIntervalsResponsePacket>
    {
        #region Constructor
        public TableReadChannelIntervalPacketBuilder() { }

        /// <summary>
        /// Sets IsLongFormat, although the prefix choice below depends only on IsSecureFormat and
        /// IntervalLength. The parameterless constructor leaves IsLongFormat at the base default.
        /// </summary>
        public TableReadChannelIntervalPacketBuilder(EndpointType endpointType, byte subtype)
            : base(endpointType, subtype)
        { IsLongFormat = true; }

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
        /// <summary>
        /// Must hold at least 960 values for hourly intervals and 3840 for any other length; extra
        /// entries are ignored.
        /// </summary>
        public int[] IntervalCountData { get; set; }

        #endregion

        #region PacketBuilder Overrides
        /// <summary>
        /// Build Standard SRead Packet Data
        /// </summary>
        protected override void BuildPacketData(PacketBuilder<TableReadChannelIntervalsResponsePacket> builder)
        {
            byte[] goarray;

            if (IsSecureFormat)
            {
                // There are four prefix tables, one for each pairing of secure versus plain with
                // hourly versus any other interval length. Each is appended unchanged.
                if (IntervalLength == IntervalType.Hourly)
                {
                    goarray = new byte[] { 0x07, 0xB2, 0x98, 0x7D, 0x07, 0xA0, 0xCE, 0x8D, 0x29 };
                }
                else
                {
                    goarray = new byte[] { 0x1E, 0x32, 0x98, 0x7D, 0x1E, 0x20, 0xE6, 0xEE, 0x29 };
                }
            }
            else
            {
                if (IntervalLength == IntervalType.Hourly)
                {
                    goarray = new byte[] { 0x07, 0xAC, 0x82, 0x3D, 0x07, 0x9A, 0x59, 0x94, 0x29 };
                }
                else
                {
                    goarray = new byte[] { 0x1E, 0x2C, 0x82, 0x3D, 0x1E, 0x1A, 0x71, 0xF7, 0x29 };
                }
            }

            builder.Append(goarray)
                   .AppendEndpointType(this.EndpointType, this.Subtype)
                   .AppendEndpointId(this.EndpointId);

            if (IsSecureFormat)
                builder.AppendTimeReference32(EndpointTime).Append((byte)0x00).Append((byte)0x00);

            builder.Append((byte)DataType)
                   .Append((byte)MeterDeviceClass)
                   .Append((byte)((byte)((byte)EnergyDemandUnit << 4) |
                                  (byte)((byte)RolloverCodeValue << 1) |
                                         Convert.ToByte(IsSignedIntervals)))
                   .Append(PulseConstant)
                   .Append(EnergyConsumption)
                   .Append((byte)((byte)((byte)IntervalLength << 4) |
                                  (byte)Channel));

            // Hourly sends 60*16 = 960 values and every other length sends 60*64 = 3840. The
            // (ushort) cast keeps the low 16 bits, so -1 is sent as 0xFFFF. A shorter array throws
            // IndexOutOfRangeException.
            for (int i = 0; i < (IntervalLength == IntervalType.Hourly ? 60 * 16 : 60 * 64); i++)
                builder.Append((ushort)IntervalCountData[i]);

            if (!IsSecureFormat)
                builder.AppendTimeReference32(EndpointTime);

            if (IsSecureFormat)
                builder.AppendCbcMac();

            builder.AppendCrc32()
                   .AppendCrc16()
                   .AppendDiagnosticData();
        }

        protected override TableReadChannelIntervalsResponsePacket BuildPacket(byte[] packetData)
        {
            return new TableReadChannelIntervalsResponsePacket(packetData);
        }

        #endregion
    }
}
