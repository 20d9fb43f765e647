using System;
using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.Simulator.PacketBuilders
{
	/// <summary>
	/// Builds a Cellbelt Demand Reset Response packet
	/// from the parameters defined
	/// </summary>
	public class DemandResetRespPktBuilder : PacketBuilder<DemandResetResponsePacket>
	{
		/// <summary>
		/// Optional fixed time for the packet. When null, the current UTC time is used.
		/// </summary>
		public DateTime? endpointTime;

		/// <summary>
		/// Default ctor
		/// for compatibility with CEST conformance tool
		/// </summary>
		public DemandResetRespPktBuilder() : base() { }

		/// <summary>
		/// Ctor populates REQUIRED v2.4 and higher packet header fields data
		/// </summary>
		/// <param name="endpointType"></param>
        public DemandResetRespPktBuilder(EndpointType endpointType, byte subtype) : base(endpointType, subtype) { }


		/// <summary>
		/// ACK (0) NAK (actual error code number per the packet format)
		/// </summary>
        public PassFailErrorCode PassFailCode { get; set; }

		/// <summary>
		/// host-generated unique request ID
		/// </summary>
		public uint TrackingID { get; set; }

        public bool DataAreValid { get; set; }

		public uint MaxWatts { get; set; }
		public uint CumulativeWatts { get; set; }
		public uint ContinuousWatts { get; set; }

		/// <summary>
		/// The header is fixed-length, followed by tracking ID, a constant 0x02, the pass/fail
		/// code, the valid flag, two time-stamped demand values and the continuous value.
		/// </summary>
		protected override void BuildPacketData(PacketBuilder<DemandResetResponsePacket> builder)
		{
			if (endpointTime != null)
			{
				EndpointTime = (DateTime)endpointTime;
			}
			else
			{
				EndpointTime = DateTime.UtcNow;
			}

            // The secure form adds the endpoint time and a zero client ID. The plain form ends the
            // header with one zero byte.
            if (IsSecureFormat)
            {
                builder.Append((byte)0x41)	// # Bytes: + 16 byte sequence header
                    .Append((byte)0x98)	// MAC CMD: Cellbelt, secure
                    .Append((byte)0x5D)	// Payload Len
                    .Append((byte)0x31)	// Command
                    .Append((byte)0x00)	// Subcommand
                    .Append((byte)0x1D)	// Format
                    .AppendEndpointType(EndpointType, Subtype)
                    .AppendEndpointId(EndpointId)
                    .AppendTimeReference32(EndpointTime)
                    .Append((ushort)0);	// PCP client entity ID = 0x0000
            }
            else
            {
                builder.Append((byte)0x38)	// # Bytes: + 16 byte sequence header
                    .Append((byte)0x82)	// MAC CMD: Cellbelt
                    .Append((byte)0x1D)	// Payload Len
                    .Append((byte)0x28)	// Command
                    .Append((byte)0x00)	// Subcommand
                    .Append((byte)0x1D)	// Format
                    .AppendEndpointType(EndpointType, Subtype)
                    .AppendEndpointId(EndpointId)
                    .Append((byte)0); // PCP is always the destination
            }

            // PASS FAIL BYTE 0 Good
            builder.Append(TrackingID)
                .Append((byte)0x02)
                .Append((byte)PassFailCode);

            // Data valid  
            if (DataAreValid)
            {
                // The valid flag is a single byte: 1 for valid, 0 otherwise.
                builder.Append((byte)0x01);
            }
            else // Invalid
            {
                builder.Append((byte)0x00);
            }
                
            

            // Both time references use the same EndpointTime.
            builder.AppendTimeReference32(EndpointTime)
            .Append(MaxWatts)
            .AppendTimeReference32(EndpointTime)
            .Append(CumulativeWatts)
            .Append(ContinuousWatts);

            if (IsSecureFormat)
            {
                builder.AppendCbcMac(); // Cryptographic Signature (CBC-AES-MAC)
            }
            builder.AppendCrc32()
                .AppendCrc16()
                .AppendDiagnosticData();
        }

        protected override DemandResetResponsePacket BuildPacket(byte[] packetData)
        {
            return new DemandResetResponsePacket(packetData);
        }
    }
}
