/*
 * Builds simulated TwentyDayLeakSensorResponsePacket frames holding twenty 32-bit leak sensor
 * values. IsSecureFormat picks between two fixed six-byte prefixes. The secure frame adds a 32-bit
 * time reference and a UInt16 0x0002 after the endpoint id and a CBC-MAC after the data. The plain
 * frame instead appends a time reference after the data. Both carry a packed version byte between
 * constant bytes and end with CRC32, CRC16 and diagnostic data.
 */
using System;
using System.Linq;

using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.Simulator.PacketBuilders
{
    public class TwentyDayLeakSensorPacketBuilder : PacketBuilder<TwentyDayLeakSensorResponsePacket>
    {
        #region Constructor

        public TwentyDayLeakSensorPacketBuilder() { }

        public TwentyDayLeakSensorPacketBuilder(EndpointType endpointType, byte subtype) : 
            base(endpointType, subtype){ }

        #endregion

        #region Properties

        public byte LeakSensorFirmwareVersion { get; set; }
        public byte LeakSensorHardwareVersion { get; set; }
        /// <summary>
        /// At least 20 entries are required; each is appended as a uint and entries past the
        /// twentieth are ignored. A null or shorter array throws during the loop below.
        /// </summary>
        public uint[] LeakSensorData { get; set; }

        #endregion

        #region PacketBuilder Overrides
        /// <summary>
        /// Build Standard SRead Packet Data
        /// </summary>
        protected override void BuildPacketData(PacketBuilder<TwentyDayLeakSensorResponsePacket> builder)
        {
            if (IsSecureFormat)
            {
                builder.Append(new byte[] { 0x79, 0x98, 0x5D, 0x69, 0x00, 0x1F })
                       .AppendEndpointType(this.EndpointType, this.Subtype)
                       .AppendEndpointId(this.EndpointId)
                       .AppendTimeReference32(this.EndpointTime)
                       .Append((UInt16)0x0002);
            }
            else
            {
                builder.Append(new byte[] { 0x71, 0x82, 0x1D, 0x61, 0x00, 0x1F })
                       .AppendEndpointType(this.EndpointType, this.Subtype)
                       .AppendEndpointId(this.EndpointId);
            }

            // Constant 0x08 and 0x01 bytes bracket a byte that packs the low four bits of the
            // hardware version above those of the firmware version: hardware 0x13 and firmware
            // 0x25 give 0x35.
            builder.Append((byte)0x08)
                   .Append((byte)((byte)(((LeakSensorHardwareVersion & 0xF) << 4) |
                                         (byte)(LeakSensorFirmwareVersion & 0xF))))
                   .Append((byte)0x01);

            for (int i = 0; i < 20; i++)
                builder.Append(LeakSensorData[i]);

            // Plain frames close the data with AppendTimeReference, the non-32-bit variant; secure
            // frames carry their time as a 32-bit reference after the endpoint id.
            if (!IsSecureFormat)
                builder.AppendTimeReference(EndpointTime);

            if (IsSecureFormat)
                builder.AppendCbcMac();

            builder.AppendCrc32()
                   .AppendCrc16()
                   .AppendDiagnosticData();
        }

        protected override TwentyDayLeakSensorResponsePacket BuildPacket(byte[] packetData)
        {
            return new TwentyDayLeakSensorResponsePacket(packetData);
        }

        #endregion
    }
}
