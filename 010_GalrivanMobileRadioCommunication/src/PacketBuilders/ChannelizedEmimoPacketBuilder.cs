using System;
using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.Simulator.PacketBuilders
{
	/// <summary>
	/// The secure and plain formats put the same fields in different orders, so a reader must parse
	/// by format.
	/// </summary>
	public class ChannelizedEmimoPacketBuilder : PacketBuilder<ChannelizedEmimoResponsePacket>
	{
		public ChannelizedEmimoPacketBuilder()
		{
		}

		public ChannelizedEmimoPacketBuilder(EndpointType endpointType, byte subtype) : base(endpointType, subtype) { }

		public uint RequestedReading { get; set; }

		public uint ClosestGoodReading { get; set; }

		public byte LeastSignificantByteTamper { get; set; }
		public byte MostSignificantByteTamper { get; set; }

		/// <summary>
		/// Type of energy measured
		/// </summary>
        public CBEnergyType EnergyType { get; set; }

		/// <summary>
		/// Type of device being measured
		/// </summary>
        public DeviceClass MeterDeviceClass { get; set; }

		/// <summary>
		/// Which channel being measured
		/// </summary>
		public int Channel { get; set; }

        /// <summary>
        /// The byte counts and lengths are constants, so they hold only while the field set written
        /// below stays unchanged.
        /// </summary>
        protected override void BuildPacketData(PacketBuilder<ChannelizedEmimoResponsePacket> builder)
        {
			// Must have at least 16 byte sequence header

			if (IsSecureFormat)
			{
				// Build the outer part of the packet that doesn't get encrypted
				builder.Append((byte)52)	// # Bytes: + 16 byte sequence header
							.Append((byte)152)	// MAC CMD: Cellbelt, secure
							.Append((byte)93)	// Payload Len
							.Append((byte)36)	// Command
							.Append((byte)235)	// Subcommand
							.Append((byte)40);	// Format
			}
			else
			{
				// Build the outer part of the packet that doesn't get encrypted
				builder.Append((byte)44)	// # Bytes: + 16 byte sequence header
							.Append((byte)130)	// MAC CMD: Cellbelt
							.Append((byte)29)	// Payload Len
							.Append((byte)28)	// Command
							.Append((byte)118)	// Subcommand
							.Append((byte)40);	// Format
			}

			builder.AppendEndpointType(EndpointType, Subtype)
				.AppendEndpointId(EndpointId);

			// Secure order is time, a zero client ID, tamper high byte then low byte, energy type,
			// then both readings.
			if (IsSecureFormat)
			{
				builder.AppendTimeReference32(EndpointTime)
					.Append((ushort)0)	// PCP client entity ID = 0x0000
					.Append(MostSignificantByteTamper)
					.Append(LeastSignificantByteTamper)
					.Append((ushort)EnergyType)
					.AppendReading(RequestedReading)
					.AppendReading(ClosestGoodReading);
			}
			else // timestamp comes after requested reading for non-secure format, then comes closest good reading
			{
				builder.AppendReading(RequestedReading)
					.AppendTimeReference(EndpointTime)
					.AppendReading(ClosestGoodReading)
					.Append((ushort)EnergyType)
					.Append(MostSignificantByteTamper)
					.Append(LeastSignificantByteTamper);
			}

			// Both formats end the payload with device class and channel. Channel is cast to a
			// byte, so values above 255 wrap.
			builder.Append((byte)MeterDeviceClass)
			.Append((byte)Channel);

			// The MAC is written for secure format only, ahead of the CRCs.
			if (IsSecureFormat)
			{
				builder.AppendCbcMac(); // Cryptographic Signature (CBC-AES-MAC)
			}

			builder.AppendCrc32()
				.AppendCrc16()
				.AppendDiagnosticData();
		}

		protected override ChannelizedEmimoResponsePacket BuildPacket(byte[] packetData)
		{
			return new ChannelizedEmimoResponsePacket(packetData);
		}
	}
}
