/*
 * Abstract endpoint for read-only electric meters whose Parse wraps a packet in an
 * EndpointReadingReadOnlyElectric and keeps it in Reading.
 */
using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.Endpoints
{
	public abstract class EndpointReadOnlyElectric : ChoiceConnectEndpoint, ISupportConsumption
	{
        internal EndpointReadOnlyElectric(SReadPacket packet, System.DateTime? collectionTime) : base(packet, collectionTime) { }

		public EndpointReading Reading { get; private set; }

		/// <summary>
		/// Each call replaces Reading, so it holds only the latest parse, and it stays null until
		/// the first call.
		/// </summary>
		public EndpointReading Parse(SReadPacket packet, System.DateTime? collectionTime)
		{
            Reading = new EndpointReadingReadOnlyElectric(packet, collectionTime);
			return Reading;
		}
	}
}
