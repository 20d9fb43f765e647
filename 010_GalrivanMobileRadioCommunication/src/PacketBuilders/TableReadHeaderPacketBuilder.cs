/*
 * Builds simulated TableReadResponsePacket frames for a table-read header. The header carries a
 * 32-bit reading, a count rate, a rollover code and a pressure compensation factor.
 * BuildPacketData picks one of two fixed six-byte prefixes by IsSecureFormat. It then appends the
 * endpoint type and id, a constant 0x02 byte, one packed flag byte, the low 16 bits of the factor
 * and the reading. Both branches end with CRC32, CRC16 and diagnostic data.
 */
using System;
using System.Linq;

using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.Simulator.PacketBuilders
{
    public class TableReadHeaderPacketBuilder : PacketBuilder<TableReadResponsePacket>
    {
        #region Constructor
        public TableReadHeaderPacketBuilder() { }

        public TableReadHeaderPacketBuilder(EndpointType endpointType, byte subtype) : 
            base(endpointType, subtype){ }

        #endregion

        #region Properties
        public UInt32 Reading { get; set; }
        public CountRate CountRate { get; set; }
        public RolloverCode RolloverCode { get; set; }
        /// <summary>
        /// Only the low 17 bits are sent: bit 16 rides in the packed flag byte and bits 0-15 follow
        /// as a UInt16. Higher bits are dropped.
        /// </summary>
        public UInt32 PressureCompensationFactor { get; set; }

        #endregion

        #region PacketBuilder Overrides
        /// <summary>
        /// Build Standard SRead Packet Data
        /// </summary>
        protected override void BuildPacketData(PacketBuilder<TableReadResponsePacket> builder)
        {
            if (IsSecureFormat)
            {
                // The secure frame carries a 32-bit time right after the id and a CBC-MAC before
                // its CRC32. The plain frame puts a time reference after the reading and has no MAC.
                builder.Append(new byte[] { 0x2E, 0x98, 0x5D, 0x1E, 0x78, 0x14 })
                       .AppendEndpointType(this.EndpointType, this.Subtype)
                       .AppendEndpointId(this.EndpointId)
                       .AppendTimeReference32(this.EndpointTime)
                       .Append((UInt16)0x0002)
                       .Append((byte)0x02)
                       .Append((byte)((byte)(((byte)CountRate) << 4) |
                                      (byte)(((byte)RolloverCode) << 1) |
                                      ((PressureCompensationFactor & 0x10000) >> 16)))
                       .Append((UInt16)(PressureCompensationFactor & 0xFFFF))
                       .AppendReading(Reading)
                       .AppendCbcMac()
                       .AppendCrc32()
                       .AppendCrc16()
                       .AppendDiagnosticData();
            }
            else
            {
                builder.Append(new byte[] { 0x26, 0x82, 0x1D, 0x16, 0x00, 0x14 })
                       .AppendEndpointType(this.EndpointType, this.Subtype)
                       .AppendEndpointId(this.EndpointId)
                       .Append((byte)0x02)
                       .Append((byte)((byte)(((byte)CountRate) << 4) |
                                      (byte)(((byte)RolloverCode) << 1) |
                                      ((PressureCompensationFactor & 0x10000) >> 16)))
                       .Append((UInt16)(PressureCompensationFactor & 0xFFFF))
                       .AppendReading(Reading)
                       .AppendTimeReference(this.EndpointTime)
                       .AppendCrc32()
                       .AppendCrc16()
                       .AppendDiagnosticData();
            }
        }

        protected override TableReadResponsePacket BuildPacket(byte[] packetData)
        {
            return new TableReadResponsePacket(packetData);
        }

        #endregion
    }
}
