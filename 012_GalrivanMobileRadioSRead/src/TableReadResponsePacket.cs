/*
 * Builds a 16-bit table read from one header packet plus up to 24 row packets. The constructor
 * decodes the header's count-rate/rollover/pressure or Centron multiplier bit fields and the
 * current reading, and allocates the interval table and row slots. ParseRowNum tells a header from
 * a row and gives the row number, so a caller can route each packet. ProcessRowZeroPacket and
 * ProcessRowNonzeroPacket then check each row against the header, interleave its intervals into
 * IntervalCountData, and, for row 0, derive TopOfHourReading and its time. Row packets are read
 * with this header's offsets, so both share one layout.
 */
namespace Galrivan.Mobile.Radio.SRead
{
	using System;

	/// <summary>
	/// Represents a response to a 16-Bit Table Read request.
	/// </summary>
	[CLSCompliant(false)]
	public sealed class TableReadResponsePacket
		:
		ResponsePacketBase
	{
		#region Constants
		/// <summary>
		/// Indicates that the consumption is invalid.
		/// </summary>
		public const uint InvalidReading = 0xffffffff;
		/// <summary>
		/// Indicates that the consumption display has digit errors.
		/// </summary>
		public const uint DigitErrorReading = 0xfffffffe;
		/// <summary>
		/// Indicates that the specific interval is unread
		/// </summary>
		public const ushort UnreadInterval = 0xffff;
		/// <summary>
		/// Indicates the previous interval cannot be calculated
		/// </summary>
		public const ushort CannnotCalculateInterval = 0xFFF7;
		/// <summary>
		/// Indicates the relative consumption is not possible due to a negative overflow
		/// </summary>
		public const ushort NegativeOverflowInterval = 0xFFF5;
		/// <summary>
		/// Indicates that an interval response is invalid
		/// </summary>
		public const ushort InvalidReadingInterval = 0xFFF3;
		/// <summary>
		/// Indicates that an interval response is invalid due to overflow
		/// </summary>
		public const ushort OverflowInterval = 0xFFF0;
		/// <summary>
		/// The minimum interval error value. Interval error values are those that are 
		/// 0xfff0 or higher.
		/// </summary>
		public const ushort MinimumIntervalErrorValue = 0xfff0;
		#endregion
		#region Fields
		#endregion
		#region Public Interface
		/// <summary>
		/// The top-of-hour register value
		/// </summary>
		///
		/// <value>The top of hour reading.</value>
		public uint TopOfHourReading { get; private set; }
		/// <summary>
		/// The endpoint time corresponding to the previous top-of-hour
		/// </summary>
		/// <value>The top of hour reading date time.</value>
		public DateTime TopOfHourReadingDateTime { get; private set; }
		/// <summary>
		/// Gets the count rate.
		/// </summary>
		/// <value>The count rate.</value>
		public CountRate CountRate { get; private set; }
		/// <summary>
		/// Gets the rollover code.
		/// </summary>
		/// <value>The rollover code.</value>
		public RolloverCode RolloverCode { get; private set; }
		/// <summary>
		/// Gets the pressure compensation factor.
		/// </summary>
		/// <value>The pressure compensation factor.</value>
		public uint PressureCompensationFactor { get; private set; }
		/// <summary>
		/// Gets the interval count data.
		/// </summary>
		/// <value>The interval count data.</value>
		public UInt16[] IntervalCountData { get; private set; }
		/// <summary>
		/// Gets the energy unit code.
		/// </summary>
		/// <value>The energy unit code.</value>
		public CBEnergyType EnergyUnitCode { get; private set; }
		/// <summary>
		/// Gets the most recent interval most recent interval with time change.
		/// </summary>
		/// <value>The most recent interval.</value>
		public ushort MostRecentIntervalWTimeChange { get; private set; }
		/// <summary>
		/// Gets the multiplier code.
		/// </summary>
		/// <value>The multiplier code.</value>
		public CBMultiplierCode MultiplierCode { get; private set; }
		/// <summary>
		/// Gets the SRead packets.
		/// </summary>
		/// <value>The row packets.</value>
		public SReadPacket[] RowPackets { get; private set; }

		/// <summary>
		/// Gets the current meter reading
		/// </summary>
		/// <value>The current meter reading</value>
		public UInt32 CurrentReading { get; private set; }

		/// <summary>
		/// Gets the partial interval
		/// </summary>
		/// <value>The partial interval</value>
		public UInt16 PartialInterval { get; private set; }

		/// <summary>
		/// Gets the index of the countrate rollover pcomp header.
		/// </summary>
		/// <value>The index of the countrate rollover pcomp header.</value>
		private Int32 CountrateRolloverPcompHeaderIndex
		{
			// The 24-bit count-rate/rollover/pressure field starts right after the decode-type
			// byte.
			get { return this.PayloadStartIndex + 1; }
		}
		/// <summary>
		/// Gets the index of the consumption header.
		/// </summary>
		/// <value>The index of the consumption header.</value>
		private Int32 ConsumptionHeaderIndex
		{
			// The 32-bit consumption follows the 3-byte field at offsets 1 to 3.
			get { return this.PayloadStartIndex + 4; }
		}
		/// <summary>
		/// Gets the index of the endpoint time16 raw header.
		/// </summary>
		/// <value>The index of the endpoint time16 raw header.</value>
		private Int32 EndpointTime16RawHeaderIndex
		{
			// The 16-bit endpoint time follows the 4-byte consumption.
			get { return this.PayloadStartIndex + 8; }
		}
		/// <summary>
		/// Gets the index of the packet number.
		/// </summary>
		/// <value>The index of the packet number.</value>
		private Int32 PacketNumberIndex
		{
			// In row packets the byte after the decode type holds the row number, the same offset
			// where the header holds its 24-bit field.
			get { return this.PayloadStartIndex + 1; }
		}
		/// <summary>
		/// Gets the index of the interval.
		/// </summary>
		/// <value>The index of the interval.</value>
		private Int32 IntervalIndex
		{
			// Row interval data starts right after the decode-type and row-number bytes.
			get { return this.PayloadStartIndex + 2; }
		}
		#endregion
		#region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="TableReadResponsePacket"/> class.
		/// </summary>
		/// <param name="data">The data.</param>
		internal TableReadResponsePacket(Byte[] data)
			: base(data)
		{
			// The header's decode type is read here but only the row packets' decode types steer
			// parsing, in the Process methods.
			byte DecodeType = data[this.PayloadStartIndex];

			// The same 24-bit word is split two ways. For non-Centron endpoints, bits 23-20 are
			// the count rate, bits 19-17 the rollover code and bits 16-0 the pressure
			// compensation. For Centron endpoints, bits 23-20 are the multiplier code, bits 19-17
			// the rollover code, bits 16-10 the energy unit and bits 9-0 the most recent interval
			// with time change.
			uint b = T25ParsingMethods.TwentyFourBitUInt32FromBigEndianBytes(data,
				this.CountrateRolloverPcompHeaderIndex);

			if ((int)EndpointBaseType != (int)BaseTypePulseCodeType.CentronBaseType)
			{
				this.CountRate = (CountRate)((b & 0xf00000) >> 20);
				this.RolloverCode = (RolloverCode)((b & 0x0e0000) >> 17);
				this.PressureCompensationFactor = b & 0x01ffff;
			}
			else
			{
				// A factor of 10000 cancels the later division by 10000 in ProcessRowZeroPacket,
				// so Centron consumption is scaled by the multiplier alone.
				this.PressureCompensationFactor = 10000;
				this.MultiplierCode = (CBMultiplierCode)((b & 0xf00000) >> 20);
				this.RolloverCode = (RolloverCode)((b & 0x0e0000) >> 17);
				this.EnergyUnitCode = (CBEnergyType)((b & 0x01FC00) >> 10);
				this.MostRecentIntervalWTimeChange = (ushort)(b & 0x00003FF);
			}

			this.CurrentReading = T25ParsingMethods.UInt32FromBigEndianBytes(data,
				this.ConsumptionHeaderIndex);
			// For this subset of Kentridge-base endpoints the register arrives in BCD and is
			// converted to binary. The two sentinel values are left untouched so they keep their
			// meaning.
			if ((int)EndpointBaseType == (int)BaseTypePulseCodeType.KentridgeBaseType 
				&& (int)(EndpointType & 0xE0) < (int)ComponentTypes.PitCpl2w_KamstrupEncoderReadRegister
				&& ((int)EndpointType & 0x1F) != (int)ComponentTypes.SensusIcmR
				&& this.CurrentReading != InvalidReading
				&& this.CurrentReading != DigitErrorReading)
			{
				this.CurrentReading = T25ParsingMethods.BinaryUInt32FromBCD(this.CurrentReading);
			}
			// Only the non-secure format carries the 16-bit endpoint time at this offset; the
			// secure format leaves EndpointTime16Raw as the base class set it.
			if (!this.IsSecureFormat)
			{
				//This 24RadioAPI is designed using the old old logic of the 242 where endpoint time UTC was 
				// not available, always the same as the headerendpoint and always in BCD
				//ERT Secure messages use UTC in native format
				this.EndpointTime16Raw = T25ParsingMethods.UInt16FromBigEndianBytes(data, this.EndpointTime16RawHeaderIndex);
			}

			// allocate enough SReadPackets to hold the complete table read response
			this.IntervalCountData = new UInt16[959];
			// Rows are indexed by their row number 0-23. IntervalCountData has 959 entries, which
			// is 24 rows times 40 intervals minus the one slot that row 0 spends on the partial
			// interval.
			this.RowPackets = new SReadPacket[24];

			// null out each reference to packets
			for (int i = 0; i < this.RowPackets.Length; i++)
				this.RowPackets[i] = null;
		}
		#endregion
		#region Internal Methods
		/// <summary>
		/// Parses the row num.
		/// </summary>
		/// <param name="pkt">The SReadPacket.</param>
		/// <returns></returns>
		internal static Byte ParseRowNum(SReadPacket pkt)
		{
			// Reads the decode type and row number from fixed positions, bytes 18/19 for the
			// secure format and 12/13 otherwise, after checking that the packet is long enough. A
			// short packet, an unknown decode type or a row above 23 throws ArgumentException.
			byte rowNum;
			if (pkt.IsSecureFormat)
			{
				if (pkt.Data.Length < 20)
					throw new ArgumentException("Secure table read packet too short");
				byte DecodeType = pkt.Data[18];
				// Decode type 0x02 marks the table-read header, not a row, so 255 is returned as a
				// value outside the 0-23 row range.
				if (DecodeType == 0x02)
					return (byte)255;
				else if (DecodeType == 0x03 || DecodeType == 0x22)
				{
					rowNum = pkt.Data[19];
					if (rowNum > 23)
						throw new ArgumentException("Table read row number out of range");
					return rowNum;
				}
				else
				{
					string err = string.Format("Invalid decode type in table read response packet: {0}", DecodeType);
					throw new ArgumentException(err);
				}
			}
			else
			{
				if (pkt.Data.Length < 14)
					throw new ArgumentException("Table read packet too short");
				byte DecodeType = pkt.Data[12];
				if (DecodeType == 0x02)
					return (byte)255;
				else if (DecodeType == 0x03 || DecodeType == 0x22)
				{
					rowNum = pkt.Data[13];
					if (rowNum > 23)
						throw new ArgumentException("Table read row number out of range");
					return rowNum;
				}
				else
				{
					string err = string.Format("Invalid decode type in table read response packet: {0}", DecodeType);
					throw new ArgumentException(err);
				}
			}
		}

		/// <summary>
		/// Processes the row 0 packet.
		/// </summary>
		/// <param name="rowZeroPacket">The row zero packet.</param>
		internal void ProcessRowZeroPacket(SReadPacket rowZeroPacket)
		{
			// A row from a different endpoint or endpoint type is logged and ignored, leaving slot
			// 0 and TopOfHourReading unset.
			if (rowZeroPacket.EndpointID != this.EndpointID || rowZeroPacket.EndpointType != this.EndpointType)
			{
				Diagnostics.Log.Error("TableReadResponsePacket", "Row0 does not match header", false);
				return;
			}

			bool bit16 = false;

			// Decode type 0x22 packs each interval into one byte, and 0x03 uses two big-endian
			// bytes; any other type is rejected.
			byte DecodeType = rowZeroPacket.Data[this.PayloadStartIndex];
			if (DecodeType == 0x22)
				bit16 = true;
			else if (DecodeType != 0x03)
			{
				Diagnostics.Log.Error("TableReadResponsePacket", String.Concat("Row0 has invalid decode type: ", DecodeType), false);
				return;
			}

			// The row is stored only after both checks pass, so a non-null slot always holds a
			// matching, well-typed row.
			this.RowPackets[0] = rowZeroPacket;

			int j = this.IntervalIndex;

			ushort intervalCount;

			if (bit16)
			{
				// The one-byte form is 8-bit sign-magnitude and is widened to 16-bit
				// sign-magnitude by moving the sign from bit 7 to bit 15. Example: 0x85 becomes
				// 0x8085 and then 0x8005, which is magnitude 5 with the sign set.
				intervalCount = (ushort)rowZeroPacket.Data[j++];
				if ((intervalCount & 0x80) != 0)
				{
                    intervalCount |= 0x8000;
                    intervalCount &= 0xFF7F;
				}
			}
			else
			{
				intervalCount = (ushort)(rowZeroPacket.Data[j++] << 8);
				intervalCount |= rowZeroPacket.Data[j++];
			}
			//The partial interval is required to calculate top of hour reading.
			PartialInterval = intervalCount;

			// Row 0 fills column 23 of the interleaved table: its 39 intervals land at indexes 23,
			// 47, 71 and so on up to 935, because the partial interval took its first slot.
			int k = 23;	//The intervalCountData indexer starts at 23
			for (int i = 0; i < 39; i++)	//We retrieve for this packet 39 intervals
			{
				if (bit16)
				{
					intervalCount = (ushort)rowZeroPacket.Data[j++];
					if ((intervalCount & 0x80) != 0)
					{
                        intervalCount |= 0x8000;
                        intervalCount &= 0xFF7F;
					}
				}
				else
				{
					intervalCount = (ushort)(rowZeroPacket.Data[j++] << 8);
					intervalCount |= rowZeroPacket.Data[j++];
				}
				IntervalCountData[k] = intervalCount;
				k += 24;
			}

			// The error check depends on the format. Centron partials are sign-magnitude, so only
			// the 15-bit magnitude is compared with 0x7ff0. Other partials are unsigned and
			// compared whole with MinimumIntervalErrorValue. Either error makes the top-of-hour
			// reading invalid.
			if ((PartialInterval & 0x7fff) >= 0x7ff0 && (int)EndpointBaseType == (int)BaseTypePulseCodeType.CentronBaseType)
			{
				this.TopOfHourReading = InvalidReading;
			}
			else if (PartialInterval >= MinimumIntervalErrorValue && (int)EndpointBaseType != (int)BaseTypePulseCodeType.CentronBaseType)
			{
				this.TopOfHourReading = InvalidReading;
			}
			else if (CurrentReading == InvalidReading || CurrentReading == DigitErrorReading)
			{
				// A sentinel current reading is passed through unchanged, so callers see the same
				// invalid or digit-error code.
				this.TopOfHourReading = CurrentReading;
			}
			else
			{
				uint rollover = (uint)this.RolloverCode.GetTranslatedRolloverCode();
				// Neptune2Base360 endpoints use a fixed rollover of 4000000000 regardless of the
				// decoded rollover code.
				if ((int)EndpointBaseType == (int)BaseTypePulseCodeType.Neptune2Base360BaseType)
					rollover = 4000000000;
				uint multipler;
				long partialConsumption;
				if ((int)EndpointBaseType == (int)BaseTypePulseCodeType.CentronBaseType)
				{
					multipler = (uint)this.MultiplierCode.GetTranslatedMultiplier();
                    // Centron partials are sign-magnitude, so 0x8014 gives -20; a negative partial
                    // raises the top-of-hour reading above the current reading.
                    if ((PartialInterval & 0x8000) != 0)
                    {
                        partialConsumption = 0 - (PartialInterval & 0x7fff);
                    }
					else
						partialConsumption = PartialInterval;
				}
				else
				{
					multipler = (uint)CountRate.GetTranslatedCountRate();
					partialConsumption = PartialInterval;
				}
				//These values are calibrated to come ready to multiply against multipler
				//For CB1, this means *100 to get ready to * multiplier
				//For Dumb, this means /1000 to get ready to * multipler

				partialConsumption *= multipler * (this.IsIntelis100sEndpointType ? 10000 : this.PressureCompensationFactor);
				partialConsumption /= 10000;
				long intermediateConsumption = CurrentReading - partialConsumption;
				// A negative difference means the register rolled over within the partial
				// interval, so 4000000000 is added until the value is non-negative, and the modulo
				// then keeps it below the rollover.
				while (intermediateConsumption < 0)
				{
					intermediateConsumption += 4000000000;
				}
				intermediateConsumption = intermediateConsumption % rollover;
				this.TopOfHourReading = (uint)intermediateConsumption;
			}

			// If the endpoint time cannot be decoded, the fallback is Now itself, so the top of
			// hour is simply the current UTC hour rounded.
			DateTime Now = DateTime.UtcNow;
			DateTime packetChannelEndpointTime = Now;

			//Built-in Diagnostics has detected bad endpoint times in 24 Table Reads,
			//By no discernable pattern specific to serial number or generation or type of protocol used.
			//Trust HeaderEndpointTime over ChannelEndpointTime
			try
			{
				packetChannelEndpointTime = T25ParsingMethods.UtcTimeFromEndpointTime16(this.EndpointTime16Raw);
			}
			catch
			{
				Diagnostics.Log.Error("TableReadResponsePacket", "Invalid endpoint time in table read response", false);
			}
			int packetChannelEndpointTimeTotalSec = packetChannelEndpointTime.Minute * 60 + packetChannelEndpointTime.Second;

			// Moving back by the endpoint's minutes and seconds gives the time of its last hour
			// boundary, which is then rounded to the nearest whole hour. Example: Now 10:20:00 and
			// endpoint time xx:45:00 give 09:35:00, which rounds up to 10:00:00.
			DateTime topOfHourCalc1 = Now.AddSeconds(packetChannelEndpointTimeTotalSec * -1);

			if (topOfHourCalc1.Minute >= 30) //30 is half an hour in minutes
				topOfHourCalc1 = topOfHourCalc1.AddHours(1);

			DateTime topOfHourCalc2 = new DateTime(topOfHourCalc1.Year, topOfHourCalc1.Month, topOfHourCalc1.Day, topOfHourCalc1.Hour, 0, 0);

			this.TopOfHourReadingDateTime = topOfHourCalc2;
		}

		/// <summary>
		/// Processes the row nonzero packet.
		/// </summary>
		/// <param name="rowPacket">The row packet.</param>
		internal void ProcessRowNonzeroPacket(SReadPacket rowPacket)
		{
			// The row number is read before validation so the log messages below can name it.
			byte packetNum = rowPacket.Data[this.PacketNumberIndex];

			if (rowPacket.EndpointID != this.EndpointID || rowPacket.EndpointType != this.EndpointType)
			{
				Diagnostics.Log.Error("TableReadResponsePacket", String.Concat("Row ", packetNum, " does not match header"), false);
				return;
			}

			bool bit16 = false;

			byte DecodeType = rowPacket.Data[this.PayloadStartIndex];
			if (DecodeType == 0x22)
				bit16 = true;
			else if (DecodeType != 0x03)
			{
				Diagnostics.Log.Error("TableReadResponsePacket", String.Concat("Row ", packetNum, " has invalid decode type: ", DecodeType), false);
				return;
			}

			// Row 0 has its own processing path and indexes at or above 24 have no slot, so both
			// are logged and dropped.
			if (packetNum == 0 || packetNum >= this.RowPackets.Length)
			{
				Diagnostics.Log.Error("TableReadResponsePacket", String.Concat("Row ", packetNum, " is out of range"), false);
				return;
			}

			this.RowPackets[packetNum] = rowPacket;

			ushort intervalCount;

			int j = this.IntervalIndex;

			// Row n fills column n-1 of the interleaved table, 40 intervals spaced 24 apart.
			// Example: row 5 writes indexes 4, 28, 52 and so on up to 940.
			int k = packetNum - 1;
			for (int i = 0; i < 40; i++)	//We retrieve for this packet 40 intervals
			{
				if (bit16)
				{
					intervalCount = (ushort)rowPacket.Data[j++];
					if ((intervalCount & 0x80) != 0)
					{
                        intervalCount |= 0x8000;
                        intervalCount &= 0xFF7F;
					}
				}
				else
				{
					intervalCount = (ushort)(rowPacket.Data[j++] << 8);
					intervalCount |= rowPacket.Data[j++];
				}
				this.IntervalCountData[k] = intervalCount;
				k += 24;	//Each row has 24 intervals in it
			}
		}
		#endregion
	}
}
