/*
 * Extension methods that read fields out of an SReadPacket by packet type. Validate checks the
 * total data length for the SCM family. The getters assemble the endpoint ID, the consumption and
 * two tamper values from type-specific byte offsets. Unhandled types give 0, except in
 * GetConsumption, which throws. None of the getters checks the length, so callers should validate
 * first.
 */
using System;
using Galrivan.Mobile.Radio;
using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead
{
    public static class SReadPacketExtension
    {
        private static string ModuleName = @"SReadPacketExtension";    

        /// <summary>
        /// Only SCM-family types are checked; every other type passes unchanged. A wrong length
        /// throws InvalidOperationException.
        /// </summary>
        public static void Validate(this SReadPacket packet)
		{
			switch (packet.PacketType)
			{
				
				case PacketType.Scm:
					{
						OnSCMValidation(packet);
						break;
                    }

                case PacketType.Scm_Plus:
                    {
                        OnSCMPlusValidation(packet);
                        break;
                    }

                case PacketType.Secure_Scm_Plus:
                // Unauthenticated packets accept the same lengths as secure ones; only the error
                // message differs.
                case PacketType.Unauthenticated_Scm_Plus:
                    {
                        OnSCMPlusValidation2(packet);
                        break;
                    }
            }
		}

        private static void OnSCMValidation(SReadPacket packet)
        {
            // If it is a short encoder (T34 SCM), it would have short
            // packet (13 bytes total).
            // If it is a long encoder (T35 SCM), it would have long
            // packet (25 byte total).

            if (packet.Data.Length != 13 && packet.Data.Length != 25)
                throw new InvalidOperationException(string.Format("Invalid SCM packet length; total length: {0}", packet.Data.Length));
        }

        private static void OnSCMPlusValidation(SReadPacket packet)
        {
            // If it is a short encoder (T34 SCM), it would have short
            // packet (17 bytes total).
            // If it is a long encoder (T35 SCM), it would have long
            // packet (29 byte total).

            if (packet.Data.Length != 17 && packet.Data.Length != 29)
                throw new InvalidOperationException(string.Format("Invalid SCM+ packet length; total length: {0}", packet.Data.Length));
        }

        private static void OnSCMPlusValidation2(SReadPacket packet)
        {
            // 26 = 25 body bytes + 1 other byte
            // 38 = 37 body bytes (AES Encrypted) + 1 other byte

            if (packet.Data.Length != 26 && packet.Data.Length != 38)
            {
                var msg = "Invalid Secure SCM+ packet length; total length: {0}";
                if(packet.PacketType == PacketType.Unauthenticated_Scm_Plus)
                {
                    msg = "Invalid Bad Auth SCM+ packet length; total length: {0}";
                }
                throw new InvalidOperationException(string.Format(msg, packet.Data.Length));
            }
        }

        /// <summary>
        /// Values are assembled big-endian. Unauthenticated_Scm_Plus and every unlisted type return
        /// 0, so 0 cannot be told apart from an unknown ID.
        /// </summary>
        public static uint GetEndpointId(this SReadPacket packet)
        {
            switch (packet.PacketType)
            {
                case PacketType.Scm:
                    {
                        // Bits 1–2 of byte 3 move to bits 24–25 to form a 26-bit ID. Data[3]=0x06
                        // with bytes 8–10 of 0x12, 0x34, 0x56 gives 0x03123456.
                        return (uint)(((packet.Data[3] & 0x06) << 23) | 
                                     (packet.Data[8] << 16) | 
                                     (packet.Data[9] << 8) | 
                                     packet.Data[10]);
                    }

                case PacketType.Scm_Plus:
                    {
                        // A byte of 0x80 or more shifted by 24 makes a negative int; the uint cast
                        // keeps the same bits.
                        return (uint)((packet.Data[5] << 24) |
                                        (packet.Data[6] << 16) |
                                        (packet.Data[7] << 8) |
                                        packet.Data[8]);
                    }

                case PacketType.Secure_Scm_Plus:
                    {
                        return (uint)((packet.Data[5] << 24) |
                                       (packet.Data[6] << 16) |
                                       (packet.Data[7] << 8) |
                                       packet.Data[8]);
                    }

                case PacketType.ERTv3:
                    {
                        return (uint)((packet.Data[8] << 24) |
                          (packet.Data[9] << 16) |
                          (packet.Data[10] << 8) |
                          packet.Data[11]);
                    }

                case PacketType.RawIP:
                    {
                        return (uint)((packet.Data[6] << 24) |
                          (packet.Data[7] << 16) |
                          (packet.Data[8] << 8) |
                          packet.Data[9]);
                    }

                case PacketType.OptionsConfigurationRadioIP:
                    {
                        return (uint)((packet.Data[6] << 24) |
                          (packet.Data[7] << 16) |
                          (packet.Data[8] << 8) |
                          packet.Data[9]);
                    }


            }

            return 0;
        }

        /// <summary>
        /// SCM gives a 24-bit value from bytes 5–7, and the Plus types give 32-bit values. The
        /// listed types without consumption return 0; any other type throws ArgumentException.
        /// </summary>
        public static uint GetConsumption(this SReadPacket packet)
        {
            switch (packet.PacketType)
            {
                case PacketType.Scm:
                    {
                        return (uint)((packet.Data[5] << 16) |
                                        (packet.Data[6] << 8) |
                                        packet.Data[7]);
                    }

                case PacketType.Scm_Plus:
                    {
                        return (uint)((packet.Data[9] << 24) |
                                        (packet.Data[10] << 16) |
                                        (packet.Data[11] << 8) |
                                        (packet.Data[12]));
                    }

                case PacketType.Secure_Scm_Plus:
                    {
                        return (uint)((packet.Data[16] << 24) |
                                        (packet.Data[17] << 16) |
                                        (packet.Data[18] << 8) |
                                        (packet.Data[19]));
                    }

                case PacketType.Unauthenticated_Scm_Plus:
                case PacketType.ERTv3:
                case PacketType.RawIP:
                case PacketType.OptionsConfigurationRadioIP:
                case PacketType.BadAuthorizationRawIP:
                case PacketType.SecureRawIP:
                case PacketType.SecureOptionsConfigurationRadioIP:
                case PacketType.BadAuthorizationOptionsConfigurationRadioIP:
                    {
                        return 0;
                    }
                default:
                    throw new ArgumentException(string.Format("Unsupported packet type: {0}", packet.PacketType));

            }
        }

        /// <summary>
        /// Scm_Plus and Secure_Scm_Plus use the same bytes as RemovalTamper in
        /// EndpointReadingReadOnlyElectric. Every unlisted type returns 0.
        /// </summary>
        public static byte GetEncoderTamper(this SReadPacket packet)
		{
			switch (packet.PacketType)
			{
			case PacketType.Scm:
				{
					// Base type 11 keeps bits 0, 1, 6 and 7, so byte 4 = 0xFF gives 0xC3; other
					// SCM endpoints keep only bits 0–1 and give 0x03.
					if (packet.EndpointBaseType == 11)
                    {
						return (byte)(packet.Data[4] & 0xC3);
                    }
					else
					{
                        return (byte)(packet.Data[4] & 0x03);
					}
                }

                case PacketType.Scm_Plus:
					{
						return (byte)packet.Data[14];
					}

                case PacketType.Secure_Scm_Plus:
					{
						return (byte)packet.Data[15];
					}
				case PacketType.OptionsConfigurationRadioIP:
					{
						return (byte)packet.Data[13];
					}
				case PacketType.RawIP:
					{
						return (byte)packet.Data[18];
					}
				case PacketType.Unauthenticated_Scm_Plus:
				case PacketType.ERTv3:
				case PacketType.BadAuthorizationRawIP:
					{
						return 0;
					}
				default:
					return 0;
			}
		}

		/// <summary>
		/// The Plus-type offsets match InversionTamper's bytes.
		/// </summary>
		public static byte GetPhysicalTamper(this SReadPacket packet)
		{
			switch (packet.PacketType)
			{
				case PacketType.Scm:
					{
						// For base type 11 the top bits of byte 4 already belong to the encoder
						// tamper, so no physical tamper is reported.
						if (packet.EndpointBaseType == 11)
						{
                            return 0;	// N/A
						}
						else
						{
                            // Takes bits 6–7 of byte 4, so 0x80 gives 2.
                            return (byte)((packet.Data[4] >> (8 - 2)) & 0x03);
                        }
	    	        }

	            case PacketType.Scm_Plus:
				{
					return (byte)packet.Data[13];
				}

			    case PacketType.Secure_Scm_Plus:
				{
					return (byte)packet.Data[14];
				}
				case PacketType.OptionsConfigurationRadioIP:
					{
						return (byte)packet.Data[12];
					}
				case PacketType.RawIP:
					{
						return (byte)packet.Data[17];
				    }
				case PacketType.Unauthenticated_Scm_Plus:
				case PacketType.BadAuthorizationRawIP:
				case PacketType.ERTv3:
				    {
					    return 0x0;
				    }
				default:
					return 0;
			}
		}
	}
}
