using Galrivan.Mobile.Radio.SRead;



namespace Galrivan.Mobile.Radio.Communication.SRead.Simulator.PacketBuilders
{
    public class EmimoPacketBuilder : PacketBuilder<EmimoResponsePacket>
    {
		public EmimoPacketBuilder() : base() { }

		public EmimoPacketBuilder(EndpointType endpointType, byte subtype) : base(endpointType, subtype) { }

		public uint RequestedReading { get; set; }

		public uint ClosestGoodReading { get; set; }

		/// <summary>
		/// Only the low 10 bits are sent: two bits in the first byte, then the low byte. For
		/// example, 1025 (0x401) is sent as 0x00, 0x01.
		/// </summary>
		public uint HourOffsetOfClosestGoodReading { get; set; } = 1;

		public byte LeastSignificantByteTamper { get; set; }
		public byte MostSignificantByteTamper { get; set; }

        protected override void BuildPacketData(PacketBuilder<EmimoResponsePacket> builder)
        {
			// Must have at least 16 byte sequence header

			uint requestedReadingAsBcd = RequestedReading;

			// Secure order is time, a zero client byte, a tamper report flag of 2, the tamper
			// bytes, the hour offset and both readings. The plain order differs.
			if (IsSecureFormat)
			{
				builder.Append((byte)50)	// # Bytes: + 16 byte sequence header
												.Append((byte)152)	// MAC CMD: Cellbelt, secure
                                                .Append((byte)93)	// Payload Len
                                                .Append((byte)34)	// Command
                                                .Append((byte)0)	// Subcommand
                                                .Append((byte)17)	// Format
                                                .AppendEndpointType(EndpointType, Subtype)
                                                .AppendEndpointId(EndpointId)
                                                .AppendTimeReference32(EndpointTime)
                                                .Append((byte)0)	// PCP client entity ID = 0x0000
                                                .Append((byte)2) // Report emeter-specific tamper detection results
                                                .Append(MostSignificantByteTamper)
                                                .Append(LeastSignificantByteTamper)
                                                .Append((byte)(HourOffsetOfClosestGoodReading >> 8 & 0x3))
                                                .Append((byte)(HourOffsetOfClosestGoodReading))
                                                .AppendReading(requestedReadingAsBcd)
                                                .AppendReading(ClosestGoodReading);
			}
			else
			{
				// Build the outer part of the packet that doesn't get encrypted
				builder.Append((byte)42)	// # Bytes: + 16 byte sequence header
										   .Append((byte)130)	// MAC CMD: Cellbelt
                                           .Append((byte)29)	// Payload Len
                                           .Append((byte)26)	// Command
                                           .Append((byte)0)	// Subcommand
                                           .Append((byte)17)	// Format
                                           .AppendEndpointType(EndpointType, Subtype)
                                           .AppendEndpointId(EndpointId)
                                           .AppendReading(requestedReadingAsBcd)
                                           .AppendTimeReference(EndpointTime)
                                           .AppendReading(ClosestGoodReading)
                                           .Append((byte)(HourOffsetOfClosestGoodReading >> 8 & 0x3))
                                           .Append((byte)(HourOffsetOfClosestGoodReading))
                                           .Append(MostSignificantByteTamper)
                                           .Append(LeastSignificantByteTamper);
			}

			if (IsSecureFormat)
			{
				builder.AppendCbcMac(); // Cryptographic Signature (CBC-AES-MAC)
			}

			builder.AppendCrc32()
				.AppendCrc16()
				.AppendDiagnosticData();
		}

		protected override EmimoResponsePacket BuildPacket(byte[] packetData)
		{
			return new EmimoResponsePacket(packetData);
		}

		/// <summary>
		/// Needed because actual meter readings are BCD so must be able to decode any binary data to same format
		/// for use.
		/// </summary>
		/// <param name="binaryConsumption"></param>
		/// <returns></returns>
		protected uint EncodeConsumptionAsBCD(uint binaryConsumption)
		{
			// Return all '1's for requests that are encoding greater than max as indication.
			if (binaryConsumption > 99999999)
			{
				// Values above eight decimal digits return all ones as an out-of-range marker.
				return 0xffffffff;
			}

			int radix = 10;
			// The cast to int is exact because the value is at most 99999999.
			int current = (int)binaryConsumption;
			int nibble;
			uint res = 0;

			// Each decimal digit takes one nibble, lowest digit first. For example, 1234 becomes
			// 0x00001234.
			for (int i = 0; i < 8; i++)
			{
				nibble = current % radix;
				res = (uint)(res | (uint)(nibble << (4 * i)));
				current /= 10;

			}

			return res;
		}
    }
}
