using System;
using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.Simulator.PacketBuilders
{
    /// <summary>
    /// Builds a Cellbelt 2 Advance Demand Reset TOU Response packet
    /// from the parameters defined
    /// </summary>
    public class AdvDemandResetTOURespPktBuilder : PacketBuilder<AdvancedTOUDemandResetResponsePacket>
    {
        /// <summary>
        /// Optional fixed time for the packet. When null, the current UTC time is used, so repeated
        /// builds differ unless this is set.
        /// </summary>
        public DateTime? endpointTime;

		/// <summary>
		/// Default ctor
		/// for compatibility with CEST conformance tool
		/// </summary>
		public AdvDemandResetTOURespPktBuilder() : base() { }

		/// <summary>
		/// Ctor populates REQUIRED v2.4 and higher packet header fields data
		/// </summary>
		/// <param name="endpointType"></param>
        public AdvDemandResetTOURespPktBuilder(EndpointType endpointType, byte subtype) : base(endpointType, subtype) { }

        /// <summary>
        /// ACK (0) NAK (actual error code number per the packet format)
        /// </summary>
        public PassFailErrorCode PassFailCode { get; set; }

        /// <summary>
        /// host-generated unique request ID
        /// </summary>
        public uint TrackingID { get; set; }

        /// <summary>
        /// CBRF = 0x40, other bit fields reserved for future definition.
        /// </summary>
        public DeviceClass EndpointDeviceClass { get; set; }

        /// <summary>
        /// Combined Total/TOU = 0x02, Totalization Only = 0x03, TOU Only = 0x04
        /// </summary>
        public CB2AdvanceDemandResetSubCommand SubCommand { get; set; }

        /// <summary>
        /// Set this to true if data is valid [NOT TIMED OUT WAITING TO COLLECT].
        /// </summary>
        public bool DataAreValid { get; set; }

        /// <summary>
        /// 0x00 = FWD, 0x01 = REV, 0x02 = NET, 0x03 = IAD
        /// </summary>
        public byte ChannelBitMask { get; set; }
        /// <summary>
        /// Will be equal to 1 for MeterStaR PRO 2 Advance Demand Reset
        /// </summary>
        public int NumDemandResets { get; set; }
        
        /// <summary>
        /// Number of TOU Demand blocks that are packed here
        /// </summary>
        public CB2TimeOfUseDemandDataRecord[] TOUDemandData { get; set; }

        
        /// <summary>
        /// The layout matches the Total builder, but each block holds total and rate A to D demand
        /// values. Long format switches the length fields to two bytes. TOUDemandData must not be
        /// null.
        /// </summary>
        protected override void BuildPacketData(PacketBuilder<AdvancedTOUDemandResetResponsePacket> builder)
        {
            if (endpointTime != null)
            {
                EndpointTime = (DateTime)endpointTime;
            }
            else
            {
                EndpointTime = DateTime.UtcNow;
            }

            var demandDataCount = TOUDemandData.Length;
            // Example for short plain format, TimeOfUseDemandDataAndEnergyData, one record: 29 + 0 + 70 + 6 + 12 = 117.
            // The 65-byte block is a type byte, a 4-byte time and fifteen 4-byte values.
            var byteCount =
                (IsLongFormat? 31 : 29) +
                (IsSecureFormat ? 9 : 0) + // secure header adds 9 bytes
                (demandDataCount * (SubCommand == CB2AdvanceDemandResetSubCommand.TimeOfUseDemandDataAndEnergyData ?
                      70 : //  Extended DD# Block includes 21-byte energy record
                      65)) + //  Regular DD# Block format
                6 + // Size of resets substructure 
                12;  // sExtendedCbResp does not contains constant metersStarReadingServerType field

            // The four header variants differ only in the MAC command, the payload length code,
            // the width of the length fields and whether the time and client ID are present.
            if (IsSecureFormat)
            {
                if (IsLongFormat)
                {
                    // Long format writes each length high byte first. For example, 300 is written
                    // as 0x01, 0x2C, and 300 - 16 = 284 as 0x01, 0x1C.
                    builder.Append((byte)(byteCount >> 8))
                        .Append((byte)byteCount)
                        .Append((byte)0x98) // MAC CMD: Cellbelt, secure
                        .Append((byte)0x7D) // Payload Len
                        .Append((byte)((byteCount - 16) >> 8))
                        .Append((byte)(byteCount - 16))
                        .Append((byte)0)
                        .Append((byte)0)
                        .Append((byte)0x35) // Command
                        .AppendEndpointType(EndpointType, Subtype)
                        .AppendEndpointId(EndpointId)
                        .AppendTimeReference32(EndpointTime)
                        .Append((ushort)2); // PCP client entity ID = 0x0002
                }
                else
                {
                    // Short format keeps only the low byte of each length, so counts above 255
                    // wrap. Larger packets need long format.
                    builder.Append((byte)byteCount)
                        .Append((byte)0x98) // MAC CMD: Cellbelt, secure
                        .Append((byte)0x5D) // Payload Len
                        .Append((byte)(byteCount - 16))
                        .Append((byte)0)
                        .Append((byte)0x35) // Command
                        .AppendEndpointType(EndpointType, Subtype)
                        .AppendEndpointId(EndpointId)
                        .AppendTimeReference32(EndpointTime)
                        .Append((ushort)2); // PCP client entity ID = 0x0002
                }
            }
            else
            {
                // Plain long header: two-byte lengths, two zero bytes, then the command and the
                // endpoint fields.
                if (IsLongFormat)
                {
                    builder.Append((byte)(byteCount >> 8))
                        .Append((byte)byteCount)
                        .Append((byte)0x82) // MAC CMD: Cellbelt
                        .Append((byte)0x3D) // Payload Len
                        .Append((byte)((byteCount - 16) >> 8))
                        .Append((byte)(byteCount - 16)) // MSQ length = total length - sequence header - 16 byte non-length smaller header
                        .Append((byte)0)
                        .Append((byte)0)
                        .Append((byte)0x35) // Command
                        .AppendEndpointType(EndpointType, Subtype)
                        .AppendEndpointId(EndpointId)
                        .Append((byte)2); // PCP is always the destination

                }
                else
                {
                    // Plain short header, which is one byte shorter than the long one at both
                    // length fields.
                    builder.Append((byte)byteCount)
                        .Append((byte)0x82) // MAC CMD: Cellbelt
                        .Append((byte)0x1D) // Payload Len
                        .Append((byte)(byteCount - 16))
                        .Append((byte)0)
                        .Append((byte)0x35) // Command
                        .AppendEndpointType(EndpointType, Subtype)
                        .AppendEndpointId(EndpointId)
                        .Append((byte)2); // PCP is always the destination
                }
            }

            builder.Append(TrackingID)
                .Append((byte)EndpointDeviceClass)
                .Append((byte)SubCommand)
                .Append(ChannelBitMask)
                .Append((byte)PassFailCode)
                .AppendTimeReference32(EndpointTime)
                .Append((byte)((int)SubCommand + 2))
                .AppendTimeReference32(EndpointTime)
                .Append((byte)NumDemandResets);
            // Field order inside a block must stay fixed at 65 bytes to match the size used in
            // byteCount.
            foreach (var data in TOUDemandData)
            {
                builder.Append((byte)data.DemandEnergyType)
                    .Append(data.MaxTotalDemandTime.ToRelativeTimeReference32())
                    .Append((uint)data.MaxTotalDemandValue)
                    .Append((uint)data.TotalCumulativeDemandValue)
                    .Append((uint)data.TotalContinuousDemandValue)
                    .Append((uint)data.RateA_MaxDemandValue)
                    .Append((uint)data.RateA_CumulativeDemandValue)
                    .Append((uint)data.RateA_ContinuousDemandValue)
                    .Append((uint)data.RateB_MaxDemandValue)
                    .Append((uint)data.RateB_CumulativeDemandValue)
                    .Append((uint)data.RateB_ContinuousDemandValue)
                    .Append((uint)data.RateC_MaxDemandValue)
                    .Append((uint)data.RateC_CumulativeDemandValue)
                    .Append((uint)data.RateC_ContinuousDemandValue)
                    .Append((uint)data.RateD_MaxDemandValue)
                    .Append((uint)data.RateD_CumulativeDemandValue)
                    .Append((uint)data.RateD_ContinuousDemandValue);
                // TimeOfUseDemandDataAndEnergyData blocks add a type byte and a 32-bit energy value, which takes 65 bytes
                // to 70. Both nullable values must be set here.
                if(SubCommand == CB2AdvanceDemandResetSubCommand.TimeOfUseDemandDataAndEnergyData)
                {
                    builder.Append((byte)data.EnergyType.Value)
                        .Append((uint)data.TotalEnergyData.Value);
                }
            }

            // The MAC is written for secure format only, ahead of the CRCs.
            if(IsSecureFormat)
            {
                builder.AppendCbcMac();
            }

            builder.AppendCrc32()
                .AppendCrc16()
                .AppendDiagnosticData();
        }

        /// <summary>
        /// Wraps the finished bytes in the TOU response packet type.
        /// </summary>
        protected override AdvancedTOUDemandResetResponsePacket BuildPacket(byte[] packetData)
        {
            return new AdvancedTOUDemandResetResponsePacket(packetData);
        }
    }

}
