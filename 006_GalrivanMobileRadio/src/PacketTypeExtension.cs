/*
 * Classifies PacketType values into families using fixed switch sets. Code can ask whether a
 * packet is secure or has bad authorization, or whether it belongs to the T25, SCM, SCM+, T_BUP,
 * 500S beacon or bubble-up group. Values outside a set, including Unknown and the codes above the
 * byte range, return false.
 */
namespace Galrivan.Mobile.Radio
{
    public static class PacketTypeExtension
    {
        /// <summary>
        /// Counts the Unauthenticated variants as secure, so every type that
        /// IsPacketBadAuthorization accepts is also secure here; the IP radio types, such as
        /// SecureRawIP, are not included.
        /// </summary>
        public static bool IsPacketSecure(this PacketType packetType)
        {
            switch (packetType)
            {
                case PacketType.Secure_Scm_Plus:
                case PacketType.Secure_T_BUP:
                case PacketType.Secure_T25:
                case PacketType.Unauthenticated_Scm_Plus:
                case PacketType.Unauthenticated_T_BUP:
                case PacketType.Unauthenticated_T25:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Covers only the Unauthenticated SCM+, T_BUP and T25 types, not BadAuthorizationRawIP or
        /// BadAuthorizationOptionsConfigurationRadioIP.
        /// </summary>
        public static bool IsPacketBadAuthorization(this PacketType packetType)
        {
            switch (packetType)
            {
                case PacketType.Unauthenticated_Scm_Plus:
                case PacketType.Unauthenticated_T_BUP:
                case PacketType.Unauthenticated_T25:
                    return true;
                default:
                    return false;
            }
        }

        public static bool IsT25Packet(this PacketType packetType)
        {
            switch (packetType)
            {
                case PacketType.Secure_T25:
                case PacketType.T25:
                case PacketType.Unauthenticated_T25:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Matches only plain Scm; HighPower_Scm returns false.
        /// </summary>
        public static bool IsSCM(this PacketType packetType)
        {
            return (packetType == PacketType.Scm);
        }

        public static bool IsSCM_Plus(this PacketType packetType)
        {
            switch (packetType)
            {
                case PacketType.Scm_Plus:
                case PacketType.Secure_Scm_Plus:
                case PacketType.Unauthenticated_Scm_Plus:
                    return true;
                default:
                    return false;
            }
        }

        public static bool IsTBUP(this PacketType packetType)
        {
            switch (packetType)
            {
                case PacketType.T_BUP:
                case PacketType.Secure_T_BUP:
                case PacketType.Unauthenticated_T_BUP:
                    return true;
                default:
                    return false;
            }
        }

        public static bool Is500SBeacon(this PacketType packetType)
        {
            return (packetType == PacketType.Beacon500S || packetType == PacketType.Beacon500S_BadCRC);
        }

        /// <summary>
        /// Includes Scm, the SCM+ and T_BUP families and both 500S beacon codes, but no T25 type,
        /// no HighPower_Scm and no IP radio type.
        /// </summary>
        public static bool IsBubbleUpPacket(this PacketType packetType)
        {
            switch (packetType)
            {
                case PacketType.Scm:
                case PacketType.Scm_Plus:
                case PacketType.Secure_Scm_Plus:
                case PacketType.Unauthenticated_Scm_Plus:
                case PacketType.T_BUP:
                case PacketType.Unauthenticated_T_BUP:
                case PacketType.Secure_T_BUP:
                case PacketType.Beacon500S:
                case PacketType.Beacon500S_BadCRC:
                    return true;
                default:
                    return false;
            }
        }
    }
}
