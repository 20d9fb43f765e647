/*
 * Returns true only for Scm_Plus and Secure_Scm_Plus, whose tampers are read from whole bytes.
 */
using Galrivan.Mobile.Radio;

namespace Galrivan.Mobile.Radio.Communication.SRead
{
	public static class PacketTypeExtension
	{
		public static bool HasExtendedTampers(this PacketType packetType)
		{
			return packetType == PacketType.Secure_Scm_Plus || packetType == PacketType.Scm_Plus;
		}
	}
}
