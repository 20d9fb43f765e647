/*
 * Builds simulated TotalEnergyCB2ReadMeterDataResponsePacket frames from an array of total-energy
 * records. BuildPacketData derives dataLength from the record count and uses it for the first and
 * fourth bytes of a six-byte prefix. It then writes the endpoint type and id, device class,
 * sub-command and requested-data bytes, followed by a unit byte and a UInt32 total for each
 * record. Secure frames add a 32-bit time reference and a UInt16 0x0002 after the id and a CBC-MAC
 * after the records. Both end with CRC32, CRC16 and diagnostic data.
 */
using System;
using System.Linq;

using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.Simulator.PacketBuilders
{
    public class TotalEnergyCB2ReadMeterDataPacketBuilder : PacketBuilder<TotalEnergyCB2ReadMeterDataResponsePacket>
    {
        #region Constructor
        public TotalEnergyCB2ReadMeterDataPacketBuilder() { }

        public TotalEnergyCB2ReadMeterDataPacketBuilder(EndpointType endpointType, byte subtype) :
            base(endpointType, subtype) { }

        #endregion

        #region Properties
        public byte RequestedData { get; set; }
        public DeviceClass EndpointDeviceClass { get; set; }
        public CB2ReadMeterDataSubCommand SubCommand { get; set; }
        public bool DataAreValid { get; set; }
        public byte ChannelBitMask { get; set; }
        public int NumDemandResets { get; set; }
        public CB2TotalEnergyDataRecord[] TotalEnergyDataRecords { get; set; }

        #endregion

        #region PacketBuilder Overrides
        /// <summary>
        /// Build Standard SRead Packet Data
        /// </summary>
        protected override void BuildPacketData(PacketBuilder<TotalEnergyCB2ReadMeterDataResponsePacket> builder)
        {
            // Each record is one unit byte and one UInt32, hence 5 per record. Four records give
            // 31 + 20 = 51, or 61 secure, so the prefix bytes are 51 and 35, or 61 and 45. A null
            // array throws here.
            int dataLength = 31 + (5 * TotalEnergyDataRecords.Length);
            if (IsSecureFormat)
            {
                dataLength += 10;
                builder.Append(new byte[] { (byte)dataLength, 0x98, 0x5D, (byte)(dataLength - 16), 0x78, 0x34 })
                       .AppendEndpointType(this.EndpointType, this.Subtype)
                       .AppendEndpointId(this.EndpointId)
                       .AppendTimeReference32(this.EndpointTime)
                       .Append((UInt16)0x0002);
            }
            else
            {
                // From 45 records plain (31 + 225 = 256), or 43 secure, the value passes 255 and
                // the byte casts keep only its low eight bits.
                builder.Append(new byte[] { (byte)dataLength, 0x82, 0x1D, (byte)(dataLength - 16), 0x00, 0x34 })
                       .AppendEndpointType(this.EndpointType, this.Subtype)
                       .AppendEndpointId(this.EndpointId);
            }

            builder.Append((byte)EndpointDeviceClass)
                   .Append((byte)SubCommand)
                   .Append(RequestedData);

            // Each pass appends exactly 5 bytes, matching the per-record term in dataLength.
            // Changing the record layout means changing that 5.
            foreach (CB2TotalEnergyDataRecord record in TotalEnergyDataRecords)
            {
                builder.Append((byte)record.EnergyUnitCode)
                       .Append((UInt32)record.TotalEnergyValue);
            }

            if (this.IsSecureFormat)
            {
                builder.AppendCbcMac();
            }

            builder.AppendCrc32()
                   .AppendCrc16()
                   .AppendDiagnosticData();
        }

        protected override TotalEnergyCB2ReadMeterDataResponsePacket BuildPacket(byte[] packetData)
        {
            return new TotalEnergyCB2ReadMeterDataResponsePacket(packetData);
        }

        #endregion
    }
}
