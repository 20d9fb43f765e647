/*
 * Serializes a long-format leak-sensor interval response. It writes a header chosen by
 * IsSecureFormat, the packed endpoint type and id, and a fixed settings block led by DataType.
 * Then come 40 records of thirteen bytes, each taken from a pair of LeakSensorData entries. The
 * 32-bit time reference follows the id in the secure layout and follows the records in the plain
 * one. The CBC-MAC slot appears in the secure layout only.
 */
using System;

using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.Simulator.PacketBuilders
{
    public class OpenWayLeakSensorPacketBuilder :
    PacketBuilder<OpenWayLeakSensorResponsePacket>
    {
        /// <summary>
        /// Leaves IsLongFormat false and DataType at its default, so a packet from this constructor
        /// starts with 0x68 rather than 0x48.
        /// </summary>
        public OpenWayLeakSensorPacketBuilder()
        {
        }

        public OpenWayLeakSensorPacketBuilder(EndpointType endpointType, byte subtype) : base(endpointType, subtype)
        {
            IsLongFormat = true;
            DataType = (IntervalDataType)0x31;
        }

        #region Properties
        public IntervalDataType DataType { get; set; }
        public byte IntervalLength { get; set; }
        /// <summary>
        /// Needs at least 80 entries, read as 40 consecutive pairs.
        /// </summary>
        public UInt64[] LeakSensorData { get; set; }
        #endregion

        protected override void BuildPacketData(PacketBuilder<OpenWayLeakSensorResponsePacket> builder)
        {
            // build packet body
            UInt16 registerWaterFlowMessageClass = 0x234;
            UInt16 registerWaterFlowMessageCode = 0x222;

            if (IsSecureFormat)
            {
                builder.Append(new byte[] { 0x02, 0x3A, 0x98, 0x7D, 0x02, 0x28,
                                            0x1F, 0xDE, 0x29 });
            }
            else
            {
                // The plain header writes each of the two 16-bit locals high byte first, giving
                // 0x02 0x34 and 0x02 0x22 around the fixed 0x82 0x3D pair.
                builder.Append(new byte[] { ((byte)(registerWaterFlowMessageClass >> 8)),
                                            ((byte)(registerWaterFlowMessageClass)),
                                            0x82, 0x3D,
                                            ((byte)(registerWaterFlowMessageCode >> 8)),
                                            ((byte)(registerWaterFlowMessageCode)),
                                            0x88, 0xC7, 0x29 });
            }

            builder.AppendEndpointType(EndpointType, Subtype).AppendEndpointId(EndpointId);

            if (IsSecureFormat)
            {
                // Two single zero bytes follow the time reference, since int literals bind to
                // Append(Byte).
                builder.AppendTimeReference32(EndpointTime).Append(0).Append(0);
            }

            // After DataType come eight 0xFF bytes and a closing 0x1F. The first four 0xFF bytes
            // come from single-byte appends and the other four from UInt32.MaxValue.
            builder.Append((byte)DataType).
                Append((byte)0xFF).
                Append(0xFF).
                Append(0xFF).
                Append(0xFF).
                Append(UInt32.MaxValue).
                Append((byte)0x1F);

            // In each pair, the even entry is written as all eight bytes big-endian. The odd entry
            // is written as its low five bytes big-endian, so 0x0102030405 gives 01 02 03 04 05
            // and bits above 39 are dropped. That makes 13 bytes per record and 520 in all.
            for (var i = 0; i < 40; i++)
            {

                for (int j = 7; j >= 0; j--)
                {
                    builder.Append((byte)((LeakSensorData[i * 2] >> (8 * j)) & 0xFF));
                }

                for (int j = 4; j >= 0; j--)
                {
                    builder.Append((byte)((LeakSensorData[(i * 2) + 1] >> (8 * j)) & 0xFF));
                }
            }


            if (!IsSecureFormat)
                builder.AppendTimeReference32(EndpointTime);

            if (IsSecureFormat)
                builder.AppendCbcMac();

            builder.AppendCrc32().AppendCrc16().AppendDiagnosticData();
        }

        protected override OpenWayLeakSensorResponsePacket BuildPacket(Byte[] packetData)
        {
            return new OpenWayLeakSensorResponsePacket(packetData);
        }
    }
}
