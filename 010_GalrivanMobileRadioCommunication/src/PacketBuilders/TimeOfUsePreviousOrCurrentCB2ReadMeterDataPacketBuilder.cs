/*
 * Builds simulated TimeOfUsePreviousOrCurrentCB2ReadMeterDataResponsePacket frames from an array
 * of time-of-use demand records. BuildPacketData derives dataLength from the record count and uses
 * it for the first and fourth bytes of a six-byte prefix. It then writes the endpoint type and id,
 * the device class, sub-command and requested-data bytes, the previous reset time and the reset
 * count, then 65 bytes per record. Secure frames add a 32-bit time reference and a UInt16 0x0002
 * after the id and a CBC-MAC after the records. Both end with CRC32, CRC16 and diagnostic data.
 */
using System;
using System.Linq;

using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.Simulator.PacketBuilders
{
    public class TimeOfUsePreviousOrCurrentCB2ReadMeterDataPacketBuilder : PacketBuilder<TimeOfUsePreviousOrCurrentCB2ReadMeterDataResponsePacket>
    {
        #region Constructor
        public TimeOfUsePreviousOrCurrentCB2ReadMeterDataPacketBuilder() { }

        public TimeOfUsePreviousOrCurrentCB2ReadMeterDataPacketBuilder(EndpointType endpointType, byte subtype) :
            base(endpointType, subtype) { }

        #endregion

        #region Properties
        public byte RequestedData { get; set; }
        public DeviceClass EndpointDeviceClass { get; set; }
        public CB2ReadMeterDataSubCommand SubCommand { get; set; }
        public CB2TimeOfUseDemandDataRecord[] TOUPreviousOrCurrentDemandDataRecords { get; set; }
        public UInt32 TimeOfPreviousDemandReset { get; set; }
        public byte NumberOfDemandResets { get; set; }

        #endregion

        #region PacketBuilder Overrides
        /// <summary>
        /// Build Standard SRead Packet Data
        /// </summary>
        protected override void BuildPacketData(PacketBuilder<TimeOfUsePreviousOrCurrentCB2ReadMeterDataResponsePacket> builder)
        { 
            // The base of 36 is five more than the 31 used by the energy builders, matching the
            // UInt32 reset time and the reset-count byte appended below. One record gives 36 + 65
            // = 101, or 111 secure, so the prefix bytes are 101 and 85, or 111 and 95.
            int dataLength = 36 + (65 * TOUPreviousOrCurrentDemandDataRecords.Length);
            if (IsSecureFormat)
            {
                // Adding 10 before both prefix bytes are computed keeps their difference at 16 in
                // both formats.
                dataLength += 10;
                builder.Append(new byte[] { (byte)dataLength, 0x98, 0x5D, (byte)(dataLength - 16), 0x78, 0x34 })
                       .AppendEndpointType(this.EndpointType, this.Subtype)
                       .AppendEndpointId(this.EndpointId)
                       .AppendTimeReference32(this.EndpointTime)
                       .Append((UInt16)0x0002);
            }
            else
            {
                // With four or more records dataLength exceeds 255 (36 + 260 = 296 plain), and the
                // (byte) casts keep only its low eight bits.
                builder.Append(new byte[] { (byte)dataLength, 0x82, 0x1D, (byte)(dataLength - 16), 0x00, 0x34 })
                       .AppendEndpointType(this.EndpointType, this.Subtype)
                       .AppendEndpointId(this.EndpointId);
            }

            builder.Append((byte)EndpointDeviceClass)
                   .Append((byte)SubCommand)
                   .Append(RequestedData)
                   .Append(TimeOfPreviousDemandReset)
                   .Append(NumberOfDemandResets);
            
            // Fifteen UInt32 values make up 60 of the 65 bytes counted per record; the other five
            // cover the type byte and the converted max-demand time. Each pass must keep that
            // total, or dataLength and the frame disagree.
            foreach (CB2TimeOfUseDemandDataRecord record in TOUPreviousOrCurrentDemandDataRecords)
            {
                builder.Append((byte)record.DemandEnergyType)
                       .Append(record.MaxTotalDemandTime.ToRelativeTimeReference32())
                       .Append((UInt32)record.MaxTotalDemandValue)
                       .Append((UInt32)record.TotalCumulativeDemandValue)
                       .Append((UInt32)record.TotalContinuousDemandValue)
                       .Append((UInt32)record.RateA_MaxDemandValue)
                       .Append((UInt32)record.RateA_CumulativeDemandValue)
                       .Append((UInt32)record.RateA_ContinuousDemandValue)
                       .Append((UInt32)record.RateB_MaxDemandValue)
                       .Append((UInt32)record.RateB_CumulativeDemandValue)
                       .Append((UInt32)record.RateB_ContinuousDemandValue)
                       .Append((UInt32)record.RateC_MaxDemandValue)
                       .Append((UInt32)record.RateC_CumulativeDemandValue)
                       .Append((UInt32)record.RateC_ContinuousDemandValue)
                       .Append((UInt32)record.RateD_MaxDemandValue)
                       .Append((UInt32)record.RateD_CumulativeDemandValue)
                       .Append((UInt32)record.RateD_ContinuousDemandValue);
            }

            if (this.IsSecureFormat)
            {
                builder.AppendCbcMac();
            }

            builder.AppendCrc32()
                   .AppendCrc16()
                   .AppendDiagnosticData();
        }

        protected override TimeOfUsePreviousOrCurrentCB2ReadMeterDataResponsePacket BuildPacket(byte[] packetData)
        {
            return new TimeOfUsePreviousOrCurrentCB2ReadMeterDataResponsePacket(packetData);
        }

        #endregion
    }
}
