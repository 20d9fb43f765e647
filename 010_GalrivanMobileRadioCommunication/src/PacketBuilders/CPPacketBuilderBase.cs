using System;
using Galrivan.Mobile.Radio.SRead;


namespace Galrivan.Mobile.Radio.Communication.SRead.Simulator.PacketBuilders
{
	/// <summary>
	/// Shared layout for CP responses: a payload buffer built when DailyReadings is assigned,
	/// wrapped in a secure or plain header.
	/// </summary>
	public abstract class CPPacketBuilderBase<T> : PacketBuilder<T> where T : CPResponsePacketBase
	{
        #region Abstract Methods

        protected abstract override T BuildPacket(byte[] packetData);

        #endregion
        #region  Private fields

        private int[] _dailyReadings;
		protected int m_payloadIndex;

		#endregion

		#region Public properties

		public DeviceClass DeviceClass { get; set; } = DeviceClass.CUMECELL;

		public System.DateTime ReadingDateTime { get; set; } = System.DateTime.UtcNow;

		#endregion

		/// <summary>
		/// Size of the fields ahead of the readings: device class (1), time (4) and device ID (4).
		/// </summary>
		protected int BytesPrecedingVoltageData { get; set; } = 9; 
		protected CPPacketBuilderBase(byte messageNumber) 
		{
			MessageNumber = messageNumber;
		}

		protected CPPacketBuilderBase(EndpointType endpointType, byte subtype, byte messageNumber) : base(endpointType, subtype)
		{
            MessageNumber = messageNumber;
		}

		public uint DeviceId { get; set; }

		public byte MessageNumber { get; protected set; }

		/// <summary>
		/// Assigning this rebuilds the payload immediately. Set DeviceClass, ReadingDateTime and
		/// DeviceId first, because later changes are not picked up until readings are assigned
		/// again. A null value throws, and with an odd count the last value is dropped. Example: 14
		/// values give 7 days and 7 * 4 + 9 = 37 bytes.
		/// </summary>
		public int[] DailyReadings
		{
			get
			{
				return _dailyReadings;
			}
			set
			{
				_dailyReadings = value;

				// 2 numbers per day (forward then reverse)
				DailyReadingCount = DailyReadings.Length / 2;
				// 2 bytes per reading ==> 4 bytes per number
				PayloadByteCount = (DailyReadingCount * 2 * 2) + BytesPrecedingVoltageData;
				PayloadData = new byte[PayloadByteCount];

				m_payloadIndex = 0; // ensure fresh packet when new readings are loaded

				CreateMessagePayloadData();
			}
		}


		/// <summary>
		/// Buffer for creating the Read N payload section of the packet.
		/// </summary>
		protected byte[] PayloadData { get; set; }

		private int PayloadByteCount { get; set; }

		private int DailyReadingCount { get; set; }


		//-----------------
		// Private methods
		//-----------------

		private int CopyToArray(byte[] array, ref int startingIndex, uint value)
		{
			// Writes the value high byte first.
			array[startingIndex++] = (byte)(value >> 24);
			array[startingIndex++] = (byte)(value >> 16);
			array[startingIndex++] = (byte)(value >> 8);
			array[startingIndex++] = (byte)value;
			return startingIndex;
		}

		private int CopyToArray(byte[] array, ref int startingIndex, ushort value)
		{
			array[startingIndex++] = (byte)(value >> 8);
			array[startingIndex++] = (byte)value;
			return startingIndex;
		}

		private int CopyToArray(byte[] array, ref int startingIndex, short value)
		{
			array[startingIndex++] = (byte)(value >> 8);
			array[startingIndex++] = (byte)value;
			return startingIndex;
		}

        protected virtual void CreateMessagePayloadData()
        {
            PayloadData[m_payloadIndex++] = (byte)DeviceClass;

            // sub-packet timestamp
            CopyToArray(PayloadData, ref m_payloadIndex, ReadingDateTime.ToRelativeTimeReference32());

            // sub-packet device ID
            CopyToArray(PayloadData, ref m_payloadIndex, DeviceId);

            // daily reads
            for (int i = 0; i < DailyReadingCount * 2; i++)
            {
                int value = DailyReadings[i];
                // Keeps only the low 12 bits of a negative value, so -1 becomes 0xFFF. Positive
                // values above 65535 make Convert.ToUInt16 throw.
                value = value < 0 ? value & 0xfff : value; // mask off top 4 bits for negative values
                CopyToArray(PayloadData, ref m_payloadIndex, (ushort)Convert.ToUInt16(value));
            }
        }

		/// <summary>
		/// Example with PayloadByteCount 37. Secure: count 16 + 37 + 10 + 12 = 75, message length
		/// 59. Plain: count 10 + 37 + 6 + 12 = 65, message length 49. Each count is cast to a byte.
		/// </summary>
		protected override void BuildPacketData(PacketBuilder<T> builder)
		{
			// Need to hardcode this format since longevity has conflicting format
            if (IsSecureFormat)
            {
                // EncryptionContent = Extended header + 9 bytes for log id, response id, payload length
                // format [0]      					   [1][2][3][4]
                // CRYPTCONTENT = [payload byte count][  M  A  C  ][ PL ]
                // FIRST 4 bytes GAP_C_CB_RESPONSE (MAC_CMD_CELLBELT,byteCount,EXENDED_SECURE_CB_RESPONSE)

                // Payload = PayloadByteCount bytes of data

                builder.Append((byte)(16 + PayloadByteCount + 10 + 12)) 	// # Bytes: + 16 byte sequence header
                    .Append((byte)0x98)	// MAC CMD: Cellbelt, secure
                    .Append((byte)0x5D)	// Payload Len
                    .Append((byte)(12 + PayloadByteCount + 10))	// Message length
                    .Append((byte)0x78) // 0x78 | 0x5D Command - Extended Command Request and Response
                    .Append(MessageNumber) // Subcommand (xx04 - 4byte)
                    .AppendEndpointType(EndpointType, Subtype)
                    .AppendEndpointId(EndpointId)
                    .AppendTimeReference32(EndpointTime)
                    .Append((ushort)2)	// PCP client entity ID = 0x0002
                    .Append(PayloadData)
                    .AppendCbcMac()
                    .AppendCrc32()
                    .AppendCrc16()
                    .AppendDiagnosticData();
            }
			else
			{
                // Need to hardcode this format since longevity has conflicting format
				builder.Append((byte)(10 + PayloadByteCount + 6 + 12)) 	// total packet length, ex: + 16 byte sequence header
					.Append((byte)0x82)	// MAC CMD: Cellbelt
					.Append((byte)0x1D)	// Payload Len
					.Append((byte)(6 + PayloadByteCount + 6))	// Message length
					.Append((byte)0x5C) // [0x68 | 0x5C Command - Extended Command Request and Response
					.Append(MessageNumber) // Subcommand (xx04 - 4byte)
					.AppendEndpointType(EndpointType, Subtype)
					.AppendEndpointId(EndpointId)
					.Append(PayloadData)
					.AppendCrc32()
					.AppendCrc16()
					.AppendDiagnosticData();
			}
		}
	}
}
