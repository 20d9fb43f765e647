/*
 * Checks, case by case, how the packet-type extension methods sort types into bubble-up, secure
 * and bad-authorization families. For example, Unauthenticated_T_BUP is in all three, while a
 * bad-CRC beacon counts only as a bubble-up.
 */
using Galrivan.Mobile.Radio;
using Xunit;

namespace Galrivan.Tests
{
    public class RadioPacketTypeTests
    {
        [Theory]
        [InlineData(PacketType.Scm, true, false, false)]
        [InlineData(PacketType.Secure_Scm_Plus, true, true, false)]
        [InlineData(PacketType.Unauthenticated_T_BUP, true, true, true)]
        [InlineData(PacketType.Beacon500S_BadCRC, true, false, false)]
        [InlineData(PacketType.Secure_T25, false, true, false)]
        [InlineData(PacketType.GalrivanAccessResponse, false, false, false)]
        public void PacketFamiliesAreGroupedAsTheRadioExpects(PacketType type, bool bubbleUp, bool secure, bool badAuth)
        {
            Assert.Equal(bubbleUp, type.IsBubbleUpPacket());
            Assert.Equal(secure, type.IsPacketSecure());
            Assert.Equal(badAuth, type.IsPacketBadAuthorization());
        }
    }
}
