/*
 * Parses a channel-intervals response whose first interval word is a partial interval, and works
 * out the consumption before that partial interval from the end consumption provided by
 * ChannelIntervalsResponsePacketBase. The constructor reads the partial interval and, when
 * IsIntervalDataSigned is set, turns it into a signed count. It scales the count by PulseConstant,
 * subtracts it from EndConsumption modulo the rollover, and then reads the remaining 16-bit
 * intervals. CalcReadingConsumptionTime is a separate step run after construction. It sets
 * RequestedReadingDateTime by aligning the current time to the endpoint's quarter-hour or hourly
 * interval phase.
 */
namespace Galrivan.Mobile.Radio.SRead
{
	using System;

	/// <summary>
	/// The T25Response packet
	/// </summary>
	[CLSCompliant(false)]
	public sealed class TableReadChannelIntervalsResponsePacket
		:
		ChannelIntervalsResponsePacketBase
	{
		#region Fields
		/// <summary>
		/// Pre-partial interval consumption
		/// </summary>
		public uint PrePartialConsumption;
		/// <summary>
		/// Partial interval for the electric CB
		/// Delta Wh (16-bit signed in Wh/100)  
		/// </summary>
		private ushort partialIntervalValue;
		#endregion
		#region Public Interface
		/// <summary>
		/// Gets the requested reading date and time.
		/// </summary>
		/// <value>The requested reading date time.</value>
		public DateTime RequestedReadingDateTime { get; private set; }
		/// <summary>
		/// Gets the intervals array.
		/// </summary>
		/// <value>The intervals array.</value>
		public uint[] Intervals { get; private set; }
		#endregion
		#region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="TableReadChannelIntervalsResponsePacket"/> class.
		/// </summary>
		/// <param name="data">The data.</param>
		internal TableReadChannelIntervalsResponsePacket(Byte[] data)
			: base(data)
		{
			// The array has one slot fewer than NumOfIntervals because the first 16-bit word at
			// IntervalStartIndex holds the partial interval. That word is read separately below,
			// and the loop at the end fills this array from the words that follow it.
			Intervals = new uint[NumOfIntervals - 1];
			//Channel is not added to packet
			int i = IntervalStartIndex;
			// The partial interval is a big-endian 16-bit value; i moves past it so the interval
			// loop starts on the next word.
			this.partialIntervalValue = T25ParsingMethods.UInt16FromBigEndianBytes(data, i); i += 2;
			// Values at or above MinimumIntervalErrorValue are error codes, not counts, so no
			// pre-partial consumption can be derived and the field gets the InvalidReading
			// sentinel.
			if (this.partialIntervalValue >= TableReadResponsePacket.MinimumIntervalErrorValue)
			{
				this.PrePartialConsumption = TableReadResponsePacket.InvalidReading;
			}
			else
			{
				int partialConsumption;
				if (this.IsIntervalDataSigned)
				{
					// Signed data is sign-magnitude: bit 15 is the sign and the low 15 bits are
					// the magnitude, so 0x8005 becomes -5 while 0x0005 stays 5.
					if ((this.partialIntervalValue & 0x8000) != 0)
						partialConsumption = 0 - (this.partialIntervalValue & 0x7fff);
					else partialConsumption = this.partialIntervalValue;
				}
				else
					partialConsumption = this.partialIntervalValue;
				// The rollover is the register's wrap-around limit, used below to keep the result
				// within the register range.
				uint rollover = (uint)RolloverCode.GetTranslatedRolloverCode();
				// Scales the count by PulseConstant and divides by 100 in integer arithmetic, so
				// any fraction is truncated toward zero.
				int temp = partialConsumption * PulseConstant / 100;
				// Widening to long lets the subtraction go negative without wrapping as a uint
				// would.
				long prePartial = (long)EndConsumption - temp;
				// A negative result means the register rolled over during the partial interval, so
				// whole rollover periods are added back and the modulo keeps the value in 0 to
				// rollover-1. Example: EndConsumption 50, partial 100 and PulseConstant 100 give
				// temp 100 and prePartial -50; with a rollover of 1000 the result is 950.
				while (prePartial < 0)
				{
					prePartial += rollover;
				}
				this.PrePartialConsumption = (uint)(prePartial % rollover);
			}
			// The remaining NumOfIntervals-1 words are stored as full intervals, each widened to
			// uint with no sign or error handling.
			for (int x = 0; x < this.NumOfIntervals - 1; x++)
			{
				Intervals[x] = T25ParsingMethods.UInt16FromBigEndianBytes(data, i); i += 2;
			}
		}
		#endregion
		#region Internal Methods
		/// <summary>
		/// Calculates the consumption time for .
		/// </summary>
		/// <param name="TableReadRequest">The table read request.</param>
		internal void CalcReadingConsumptionTime(TableReadChannelIntervalsRequest TableReadRequest)
		{
			// NowRR32 is the current UTC time as a relative time reference, the same 32-bit scale
			// used by EndpointTime32Raw and FromRelativeTimeReference32ToDateTime.
			uint NowRR32 = (uint)(System.DateTime.UtcNow.ToRelativeTimeReference32());
			int packetEndpointTimeTotalSec;
			int interval, mod = 0;
			uint intervalABS;
			uint intervalRR32; 

			DateTime packetEndpointTime = this.EndpointTime32Raw.FromRelativeTimeReference32ToDateTime();
			// Only the minute and second of the endpoint clock matter: they give the endpoint's
			// position within its current hour, in seconds.
			packetEndpointTimeTotalSec = packetEndpointTime.Minute * 60 + packetEndpointTime.Second;
			// For fifteen-minute data, whole multiples of OneQuarterHourTotalSeconds are removed
			// so that interval is the position inside the current quarter. For other data the
			// position inside the hour is kept.
			if (this.DataType == IntervalDataType.SixteenBitFifteenMinute)
			{
				if (packetEndpointTimeTotalSec < OneQuarterHourTotalSeconds)
				{
					interval = packetEndpointTimeTotalSec;
				}
				else if (packetEndpointTimeTotalSec < OneQuarterHourTotalSeconds * 2)
				{
					interval = packetEndpointTimeTotalSec - OneQuarterHourTotalSeconds;
				}
				else if (packetEndpointTimeTotalSec < OneQuarterHourTotalSeconds * 3)
				{
					interval = packetEndpointTimeTotalSec - OneQuarterHourTotalSeconds * 2;
				}
				else 
				{
					interval = packetEndpointTimeTotalSec - OneQuarterHourTotalSeconds * 3;
				}
			}
			else
			{
				interval = packetEndpointTimeTotalSec;
			}

			// Moving the current time back by that position gives the instant that the endpoint's
			// clock would show as an interval boundary.
			intervalABS = (uint)(NowRR32 - interval);
			DateTime intervalABSTime = intervalABS.FromRelativeTimeReference32ToDateTime();

			// The variable is reused for the minute-second count of that instant, which is then
			// rounded to the nearest interval boundary.
			packetEndpointTimeTotalSec = intervalABSTime.Minute * 60 + intervalABSTime.Second;
			if (this.DataType == IntervalDataType.SixteenBitFifteenMinute)
			{
				if (packetEndpointTimeTotalSec < OneQuarterHourTotalSeconds)
				{
					// Offsets of up to 450 seconds round back to the earlier boundary, and larger
					// offsets round forward. Example: an offset of 400 gives intervalABS - 400,
					// and an offset of 500 gives intervalABS + OneQuarterHourTotalSeconds - 500.
					// The three branches below apply the same rule after removing one, two or
					// three quarters.
					if (packetEndpointTimeTotalSec <= 450)
					{
						intervalRR32 = intervalABS - (uint)packetEndpointTimeTotalSec;
					}
					else
					{
						intervalRR32 = intervalABS + (OneQuarterHourTotalSeconds) - (uint)packetEndpointTimeTotalSec;
					}
				}
				else if (packetEndpointTimeTotalSec < OneQuarterHourTotalSeconds * 2)
				{

					mod = packetEndpointTimeTotalSec - OneQuarterHourTotalSeconds;
					if (mod <= 450)
					{
						intervalRR32 = intervalABS - (uint)mod;
					}
					else
					{
						intervalRR32 = intervalABS + (OneQuarterHourTotalSeconds) - (uint)mod;
					}
				}
				else if (packetEndpointTimeTotalSec < OneQuarterHourTotalSeconds * 3)
				{
					mod = packetEndpointTimeTotalSec - OneQuarterHourTotalSeconds * 2;
					if (mod <= 450)
					{
						intervalRR32 = intervalABS - (uint)mod;
					}
					else
					{
						intervalRR32 = intervalABS + (OneQuarterHourTotalSeconds) - (uint)mod;
					}
				}
				else //> 2700
				{
					mod = packetEndpointTimeTotalSec - OneQuarterHourTotalSeconds * 3;
					if (mod <= 450)
					{
						intervalRR32 = intervalABS - (uint)mod;
					}
					else
					{
						intervalRR32 = intervalABS + (OneQuarterHourTotalSeconds) - (uint)mod;
					}
				}
			}
			else
			{
				// Hourly data uses the same rounding with 1800 seconds as the cut-over and
				// OneHourTotalSeconds as the step forward.
				if (packetEndpointTimeTotalSec <= 1800)
				{
					intervalRR32 = intervalABS - (uint)packetEndpointTimeTotalSec;
				}
				else
				{
					intervalRR32 = intervalABS + OneHourTotalSeconds - (uint)packetEndpointTimeTotalSec;
				}
			}

			// The rounded boundary, converted back from the relative time reference, becomes the
			// reported reading time.
			this.RequestedReadingDateTime = intervalRR32.FromRelativeTimeReference32ToDateTime();
		}
		#endregion
	}
}
