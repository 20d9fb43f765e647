using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.Simulator.PacketBuilders
{
	/// <summary>
	/// All layout comes from CPPacketBuilderBase. This builder differs only in message number 0x30.
	/// </summary>
	public class CPNDailyPacketBuilder : CPPacketBuilderBase<CPReadNDailyResponsePacket>
	{
		/// <summary>
		/// Written into the header as the subcommand byte.
		/// </summary>
		private const byte ResponseMessageNumber = 0x30;

		public CPNDailyPacketBuilder() : base(ResponseMessageNumber) { }

		public CPNDailyPacketBuilder(EndpointType endpointType, byte subtype) : base(endpointType, subtype, ResponseMessageNumber) { }


        /// <summary>
        /// Made a abstract method to make this class no-abstract because otherwise no way to unit test it
        /// </summary>
        /// <param name="packetData"></param>
        /// <returns></returns>
        protected override CPReadNDailyResponsePacket BuildPacket(byte[] packetData)
        {
            return new CPReadNDailyResponsePacket(packetData);
        }
	}
}
