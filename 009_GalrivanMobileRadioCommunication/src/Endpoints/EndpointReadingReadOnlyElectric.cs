/*
 * Reads two-bit removal and inversion tamper values out of the raw packet bytes, at offsets that
 * depend on the packet type.
 */
using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.Endpoints
{
	public class EndpointReadingReadOnlyElectric : EndpointReading
	{
		/// <summary>
		/// Secure_Scm_Plus uses bytes 14 and 15 and Scm_Plus uses bytes 13 and 14; every other type
		/// points both properties at byte 4.
		/// </summary>
		int tamper1Index { get { return this.PacketType == PacketType.Secure_Scm_Plus ? 14 : this.PacketType == PacketType.Scm_Plus ? 13 : 4; } }
		int tamper2Index { get { return this.PacketType == PacketType.Secure_Scm_Plus ? 15 : this.PacketType == PacketType.Scm_Plus ? 14 : 4; } }

		internal EndpointReadingReadOnlyElectric(SReadPacket packet, System.DateTime? collectionTime) : base(packet, collectionTime)
		{
		}

		public int RemovalTamper
		{
			get { return (this.RawRead.PacketType.HasExtendedTampers() ? RawRead.Data[tamper2Index] : RawRead.Data[tamper2Index]) & 3; }
		}

		public int InversionTamper
		{
			// Extended-tamper packets keep the value in the low two bits of its own byte;
			// otherwise it is the top two bits of byte 4, so 0xC1 gives 3.
			get { return (this.RawRead.PacketType.HasExtendedTampers() ? RawRead.Data[tamper1Index] : RawRead.Data[tamper1Index] >> 6) & 3; }
		}
	}
}
