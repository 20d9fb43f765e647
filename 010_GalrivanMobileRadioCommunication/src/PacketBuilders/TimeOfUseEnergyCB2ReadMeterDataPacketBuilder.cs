/*
 * Builds simulated TimeOfUseEnergyCB2ReadMeterDataResponsePacket frames from an array of
 * time-of-use energy records. BuildPacketData first derives dataLength from the record count. It
 * writes a six-byte prefix whose first and fourth bytes come from dataLength, then the endpoint
 * type and id, device class, sub-command and requested-data bytes, then 41 bytes per record.
 * Secure frames add a 32-bit time reference and a UInt16 0x0002 after the id and a CBC-MAC after
 * the records. Both end with CRC32, CRC16 and diagnostic data.
 */
using System;
using System.Linq;

using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.Simulator.PacketBuilders
{
    public class TimeOfUseEnergyCB2ReadMeterDataPacketBuilder : PacketBuilder<TimeOfUseEnergyCB2ReadMeterDataResponsePacket>
    {
        #region Constructor
        public TimeOfUseEnergyCB2ReadMeterDataPacketBuilder() { }

        public TimeOfUseEnergyCB2ReadMeterDataPacketBuilder(EndpointType endpointType, byte subtype) :
            base(endpointType, subtype) { }

        #endregion

        #region Properties
        public byte RequestedData { get; set; }
        public DeviceClass EndpointDeviceClass { get; set; }
        public CB2ReadMeterDataSubCommand SubCommand { get; set; }
        public bool DataAreValid { get; set; }
        public int NumDemandResets { get; set; }
        public CB2TimeOfUseEnergyDataRecord[] TimeOfUseEnergyDataRecords { get; set; }

        #endregion

        #region PacketBuilder Overrides
        /// <summary>
        /// Build Standard SRead Packet Data
        /// </summary>
        protected override void BuildPacketData(PacketBuilder<TimeOfUseEnergyCB2ReadMeterDataResponsePacket> builder)
        {
            // Each record is one unit byte plus ten UInt32 values, hence 41 per record. Two
            // records give 31 + 82 = 113, or 123 when secure, so the prefix bytes are 113 and 97,
            // or 123 and 107. A null array throws here before anything is appended; an empty one
            // gives 31 and 15.
            int dataLength = 31 + (41 * TimeOfUseEnergyDataRecords.Length);
            if (IsSecureFormat)
            {
                // The secure increment is applied before either prefix byte is derived, so both
                // bytes shift by 10 together.
                dataLength += 10;
                // The (byte) casts keep only the low eight bits. Six or more records push
                // dataLength past 255 in either format, so the value wraps.
                builder.Append(new byte[] { (byte)dataLength, 0x98, 0x5D, (byte)(dataLength - 16), 0x78, 0x34 })
                       .AppendEndpointType(this.EndpointType, this.Subtype)
                       .AppendEndpointId(this.EndpointId)
                       .AppendTimeReference32(this.EndpointTime)
                       .Append((UInt16)0x0002);
            }
            else
            {
                builder.Append(new byte[] { (byte)dataLength, 0x82, 0x1D, (byte)(dataLength - 16), 0x00, 0x34 })
                       .AppendEndpointType(this.EndpointType, this.Subtype)
                       .AppendEndpointId(this.EndpointId);
            }

            builder.Append((byte)EndpointDeviceClass)
                   .Append((byte)SubCommand)
                   .Append(RequestedData);


            // Each pass appends exactly 41 bytes, matching the per-record term in dataLength.
            // Adding or removing a field here means changing that 41 too.
            foreach (CB2TimeOfUseEnergyDataRecord record in TimeOfUseEnergyDataRecords)
            {
                builder.Append((byte)record.EnergyUnitCode)
                       .Append((UInt32)record.TotalEnergyForCurrentSeasonValue)
                       .Append((UInt32)record.RateACurrentValue)
                       .Append((UInt32)record.RateBCurrentValue)
                       .Append((UInt32)record.RateCCurrentValue)
                       .Append((UInt32)record.RateDCurrentValue)
                       .Append((UInt32)record.TotalAtEndOfPreviousSeason)
                       .Append((UInt32)record.RateATotalAtEndOfPreviousSeason)
                       .Append((UInt32)record.RateBTotalAtEndOfPreviousSeason)
                       .Append((UInt32)record.RateCTotalAtEndOfPreviousSeason)
                       .Append((UInt32)record.RateDTotalAtEndOfPreviousSeason);
            }

            if (this.IsSecureFormat)
            {
                builder.AppendCbcMac();
            }

            builder.AppendCrc32()
                   .AppendCrc16()
                   .AppendDiagnosticData();
        }

        protected override TimeOfUseEnergyCB2ReadMeterDataResponsePacket BuildPacket(byte[] packetData)
        {
            return new TimeOfUseEnergyCB2ReadMeterDataResponsePacket(packetData);
        }

        #endregion
    }
}
