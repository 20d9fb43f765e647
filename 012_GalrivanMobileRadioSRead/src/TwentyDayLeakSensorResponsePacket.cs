/*
 * Parses a leak-sensor response into firmware and hardware version nibbles and twenty 32-bit
 * leak-count values. In the non-secure format it also reads the 16-bit endpoint time that follows
 * them.
 */
namespace Galrivan.Mobile.Radio.SRead
{
	using System;

	/// <summary>
	/// Represents a response from the Leak Sensor of 20-days window customer service data collected by ERTs.
	/// </summary>
	[CLSCompliant(false)]
	public sealed class TwentyDayLeakSensorResponsePacket
		:
		ResponsePacketBase
	{
		#region Constants
		/// <summary>
		/// Indicates that the meter data is invalid.
		/// </summary>
		public const uint InvalidReading = 0xffffffff;
		#endregion
		#region Public Interface
		/// <summary>
		/// The leak sensor firmware version
		/// </summary>
		public byte LeakSensorFirmwareVersion { get; private set; }
		/// <summary>
		/// The leak sensor hardware version
		/// </summary>
		public byte LeakSensorHardwareVersion { get; private set; }
		/// <summary>
		/// 20-days window customer service data collected by ERTs from Leak Sensors
		/// </summary>
		/// <remarks>
		/// LeakSensorData[0-9] hold the -10 day thru -1 day of leak count single byte values.
		/// LeakSensorData[10-19] hold the -20 day thru -11 day of leak count single byte values.
		/// </remarks>
		public uint[] LeakSensorData { get; private set; }
		#endregion

		#region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="TwentyDayLeakSensorResponsePacket"/> class.
		/// </summary>
		/// <param name="data">The data.</param>
		internal TwentyDayLeakSensorResponsePacket(Byte[] data)
			: base(data)
		{
			// An unexpected decode type is logged but parsing still continues with the same
			// layout.
			Byte DecodeType = data[this.PayloadStartIndex];
			if (DecodeType != (byte)DecodingType.TwentyDayWindowOfLeakCounts)
			{
				Diagnostics.Log.Error("TwentyDayLeakSensorResponsePacket", String.Concat("Invalid decode type: ", DecodeType), false);
			}
			Byte Type = data[this.PayloadStartIndex + 1];

			// The low nibble of the type byte is the firmware version and the high nibble is the
			// hardware version; 0x21 gives firmware 1 and hardware 2.
			LeakSensorFirmwareVersion = (byte)(Type & 0x0f);
			LeakSensorHardwareVersion = (byte)((Type & 0xf0) >> 4);

			LeakSensorData = new uint[20];

			// The counts start three bytes into the payload, skipping the decode type, the version
			// byte and one more byte. Each of the 20 values is a big-endian 4-byte read, 80 bytes
			// in all.
			int j = this.PayloadStartIndex + 3;
			for (int i = 0; i < 20; i++)
			{
				LeakSensorData[i] = T25ParsingMethods.UInt32FromBigEndianBytes(data, j);
				j = j + 4;
			}

			// Only the non-secure format carries a 16-bit endpoint time right after the counts.
			if (!this.IsSecureFormat)
			{
				//This 24RadioAPI is designed using the old old logic of the 242 where endpoint time UTC was 
				// not available, always the same as the headerendpoint and always in BCD
				//ERT Secure messages use UTC in native format
				this.EndpointTime16Raw = T25ParsingMethods.UInt16FromBigEndianBytes(data, j); j = j + 2;
			}
		}
		#endregion
	}
}
