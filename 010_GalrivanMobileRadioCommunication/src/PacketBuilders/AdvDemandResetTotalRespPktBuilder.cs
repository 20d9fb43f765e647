using System;
using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.Simulator.PacketBuilders
{
    /// <summary>
    /// Builds a Cellbelt 2 Advance Demand Reset Total Response packet
    /// from the parameters defined
    /// </summary>
    public class AdvDemandResetTotalRespPktBuilder : PacketBuilder<AdvancedTotalDemandResetResponsePacket>
    {
        /// <summary>
        /// Optional fixed time for the packet. When null, BuildPacketData uses the current UTC
        /// time, so set this when a test needs the same bytes on every run.
        /// </summary>
        public DateTime? endpointTime;

        /// <summary>
        /// Default ctor
        /// for compatibility with CEST conformance tool
        /// </summary>
        public AdvDemandResetTotalRespPktBuilder() : base() { }

        /// <summary>
        /// Ctor populates REQUIRED v2.4 and higher packet header fields data
        /// </summary>
        /// <param name="endpointType"></param>
        public AdvDemandResetTotalRespPktBuilder(EndpointType endpointType, byte subtype) : base(endpointType, subtype) { }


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
        /// * Number of Total Demand blocks that are packed here.
        /// </summary>
        public CB2TotalDemandDataRecord[] TotalDemandData { get; set; }



        /// <summary>
        /// Writes the header, the fixed response fields and one block per TotalDemandData record.
        /// The MAC follows in secure format only, then the CRCs and the diagnostics.
        /// TotalDemandData must not be null; an empty array gives a packet with no blocks.
        /// </summary>
        protected override void BuildPacketData(PacketBuilder<AdvancedTotalDemandResetResponsePacket> builder)
        {
            if (endpointTime != null)
            {
                EndpointTime = (DateTime)endpointTime;
            }
            else
            {
                EndpointTime = DateTime.UtcNow;
            }


            var demandDataCount = TotalDemandData.Length;
            // Example for short plain format, TotalDemandDataAndEnergyData, two records: 36 + 11 + 2 * 22 = 91. The
            // count is written as a single byte, so totals above 255 wrap.
            var byteCount =
                (IsLongFormat ? 38 : 36) +
                11 +
                (demandDataCount * (SubCommand == CB2AdvanceDemandResetSubCommand.TotalDemandDataAndEnergyData ? //  DD# Block is 22; all other block formats are 17 bytes
                      22 : 17));
            // The count is adjusted before anything is appended because the first byte written is
            // the count itself. The secure header also carries the endpoint time and a two-byte
            // client ID.
            if (IsSecureFormat)
            {
                byteCount += 9; // secure header adds 9 bytes
                // The byte after the payload length is the total less 16. For example, 91 becomes
                // 75.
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
            else
            {
                // The plain header has no time reference and ends with a single zero byte.
                builder.Append((byte)byteCount)
                    .Append((byte)0x82) // MAC CMD: Cellbelt
                    .Append((byte)0x1D) // Payload Len
                    .Append((byte)(byteCount - 16))
                    .Append((byte)0)
                    .Append((byte)0x35) // Command
                    .AppendEndpointType(EndpointType, Subtype)
                    .AppendEndpointId(EndpointId)
                    .Append((byte)0); // PCP is always the destination
            }

            // PASS FAIL BYTE 0 Bad Password, 1 Bad CRC, 2 Invalid message length, 3 Routing Error, 4 Encryption Error, 5 Additional Error, 6 Additional Reading(s), 7 Extended Error
            builder.Append(TrackingID)
                .Append((byte)EndpointDeviceClass)
                .Append((byte)SubCommand)
                .Append(ChannelBitMask)
                .Append((byte)PassFailCode)
                .AppendTimeReference32(EndpointTime)
                .Append((byte)((int)SubCommand + 2))
                .AppendTimeReference32(EndpointTime)
                .Append((byte)NumDemandResets);

            // Each block is a type byte, a 32-bit relative time and three 32-bit demand values: 1
            // + 4 + 12 = 17 bytes, the size counted in byteCount.
            foreach (var data in TotalDemandData)
            {
                builder.Append((byte)data.DemandEnergyType)
                    .Append(data.MaxDemandTime.ToRelativeTimeReference32())
                    .Append((uint)data.MaxDemandValue)
                    .Append((uint)data.CumulativeDemandValue)
                    .Append((uint)data.ContinuousDemandValue);

                // TotalDemandDataAndEnergyData blocks add a type byte and a 32-bit energy value, which takes 17 bytes
                // to 22. EnergyType and TotalEnergyData must have values here, or .Value throws.
                if (SubCommand == CB2AdvanceDemandResetSubCommand.TotalDemandDataAndEnergyData)
                {
                    builder.Append((byte)(data.EnergyType.Value))
                        .Append((uint)data.TotalEnergyData.Value);
                }
            }

            // The MAC is placed after the payload and ahead of both CRCs.
            if (IsSecureFormat)
            {
                builder.AppendCbcMac();
            }

            // Every builder here ends with the same trailer order: CRC32, CRC16, then the
            // diagnostics.
            builder.AppendCrc32()
                .AppendCrc16()
                .AppendDiagnosticData();
        }


        protected override AdvancedTotalDemandResetResponsePacket BuildPacket(byte[] packetData)
        {
            return new AdvancedTotalDemandResetResponsePacket(packetData);
        }
    }

}
