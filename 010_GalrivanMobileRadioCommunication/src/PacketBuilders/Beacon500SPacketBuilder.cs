using Galrivan.Mobile.Radio.SRead;


namespace Galrivan.Mobile.Radio.Communication.SRead.Simulator.PacketBuilders
{
    /// <summary>
    /// Builds only a fixed beacon header: byte count, MAC command, length, type, subtype and
    /// endpoint ID. It has no secure variant, CRC or diagnostics.
    /// </summary>
    public class Beacon500SPacketBuilder : PacketBuilder<SReadPacket>
    {
		public Beacon500SPacketBuilder() : base() { }

		public Beacon500SPacketBuilder(EndpointType endpointType, byte subtype) : base(endpointType, subtype) { }

        /// <summary>
        /// Made a abstract method to make this class no-abstract because otherwise no way to unit test it
        /// </summary>
        /// <param name="packetData"></param>
        /// <returns></returns>
        protected override SReadPacket BuildPacket(byte[] packetData)
        {
			return new SReadPacket(packetData);
        }


        protected override void BuildPacketData(PacketBuilder<SReadPacket> builder)
        {
            // Need to hardcode this format since longevity has conflicting format
			builder.Append((byte)0x16)	// byte count
                .Append((byte)0xAA)	// MAC CMD
                .Append((byte)0x0E) // Length
                .AppendEndpointType(EndpointType)
                .AppendEndpointSubType(Subtype)				
                .AppendEndpointId(EndpointId);
        }
    }
}
