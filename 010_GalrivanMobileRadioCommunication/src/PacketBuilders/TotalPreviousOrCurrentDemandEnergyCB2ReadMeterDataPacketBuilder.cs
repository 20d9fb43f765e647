/*
 * Builds simulated TotalPreviousOrCurrentDemandEnergyCB2ReadMeterDataResponsePacket frames from an
 * array of total-demand records. BuildPacketData derives dataLength from the record count and uses
 * it for the first and fourth bytes of a six-byte prefix. It then writes the endpoint type and id,
 * the device class, sub-command and requested-data bytes, the previous reset time and the reset
 * count, then 17 bytes per record. Secure frames add a 32-bit time reference and a UInt16 0x0002
 * after the id and a CBC-MAC after the records. Both end with CRC32, CRC16 and diagnostic data.
 */
using System;
using System.Linq;

using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.Simulator.PacketBuilders
{
    public class TotalPreviousOrCurrentDemandEnergyCB2ReadMeterDataPacketBuilder : PacketBuilder<TotalPreviousOrCurrentDemandEnergyCB2ReadMeterDataResponsePacket>
    {
        #region Constructor
        public TotalPreviousOrCurrentDemandEnergyCB2ReadMeterDataPacketBuilder() { }

        public TotalPreviousOrCurrentDemandEnergyCB2ReadMeterDataPacketBuilder(EndpointType endpointType, byte subtype) :
            base(endpointType, subtype) { }

        #endregion

        #region Properties
        public byte RequestedData { get; set; }
        public DeviceClass EndpointDeviceClass { get; set; }
        public CB2ReadMeterDataSubCommand SubCommand { get; set; }
        public CB2TotalDemandDataRecord[] TotalPreviousOrCurrentDemandDataRecords { get; set; }
        public UInt32 TimeOfPreviousDemandReset { get; set; }
        public byte NumberOfDemandResets { get; set; }

        #endregion

        #region PacketBuilder Overrides
        /// <summary>
        /// Build Standard SRead Packet Data
        /// </summary>
        protected override void BuildPacketData(PacketBuilder<TotalPreviousOrCurrentDemandEnergyCB2ReadMeterDataResponsePacket> builder)
        { 
            // Three UInt32 values make up 12 of the 17 bytes per record; the other 5 cover the
            // type byte and the converted max-demand time. Two records give 36 + 34 = 70, or 80
            // secure, so the prefix bytes are 70 and 54, or 80 and 64. An empty array gives 36 and
            // 20.
            int dataLength = 36 + (17 * TotalPreviousOrCurrentDemandDataRecords.Length);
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
                // Thirteen or more records push dataLength past 255 in either format (36 + 221 =
                // 257 plain), and the byte casts keep only its low eight bits.
                builder.Append(new byte[] { (byte)dataLength, 0x82, 0x1D, (byte)(dataLength - 16), 0x00, 0x34 })
                       .AppendEndpointType(this.EndpointType, this.Subtype)
                       .AppendEndpointId(this.EndpointId);
            }

            builder.Append((byte)EndpointDeviceClass)
                   .Append((byte)SubCommand)
                   .Append(RequestedData)
                   .Append(TimeOfPreviousDemandReset)
                   .Append(NumberOfDemandResets);

            // MaxDemandTime is converted with ToRelativeTimeReference32 before appending, unlike
            // TimeOfPreviousDemandReset above, which is appended as a raw UInt32.
            foreach (CB2TotalDemandDataRecord record in TotalPreviousOrCurrentDemandDataRecords)
            {
                builder.Append((byte)record.DemandEnergyType)
                       .Append(record.MaxDemandTime.ToRelativeTimeReference32())
                       .Append((UInt32)record.MaxDemandValue)
                       .Append((UInt32)record.CumulativeDemandValue)
                       .Append((UInt32)record.ContinuousDemandValue);
            }
            if (this.IsSecureFormat)
            {
                builder.AppendCbcMac();
            }

            builder.AppendCrc32()
                   .AppendCrc16()
                   .AppendDiagnosticData();
        }

        protected override TotalPreviousOrCurrentDemandEnergyCB2ReadMeterDataResponsePacket BuildPacket(byte[] packetData)
        {
            return new TotalPreviousOrCurrentDemandEnergyCB2ReadMeterDataResponsePacket(packetData);
        }

        #endregion
    }
}
