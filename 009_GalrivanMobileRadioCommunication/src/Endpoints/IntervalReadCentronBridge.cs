/*
 * Decodes one CentronBridge interval value and relates it to the parent response's historic
 * reading. The parent supplies the phase, signedness, multiplier, rollover code and time-change
 * index. IntervalStatus classifies reserved raw values, and PulseCount returns null for them.
 * RawRead and Read take the pulse sum of the newer intervals and subtract it from the historic
 * reading to get the register value at this interval, wrapping at the rollover.
 */
using Galrivan.Mobile.Radio.SRead;
using System;

namespace Galrivan.Mobile.Radio.Communication.SRead.Endpoints
{
	public class IntervalReadCentronBridge : IntervalRead
	{
		internal readonly int? SumOfPreviousIntervals = 0;

		public IntervalReadCentronBridge(IIntervalResponse parent, int rawRead, int? sumOfPreviousIntervals, int index, DateTime readDateTime)
			: base(parent, rawRead, index, readDateTime)
		{
			// Null when the parent's historic reading is uint.MaxValue or this interval's status
			// is bad, whatever running sum was passed in.
			SumOfPreviousIntervals = parent.HistoricReading == uint.MaxValue || IntervalStatus.IsBadInterval()
				? new int?()
				: sumOfPreviousIntervals;
		}

		#region Properties
		public override uint? RawRead
		{
			get
			{
				long? readAtInterval;
				// The running sum times the multiplier is truncated; with a historic reading of
				// 1000 and a sum of 300 the result is 700. If that product exceeds the historic
				// reading, the result wraps: historic 100, product 150 and a translated rollover
				// of 1000 give 1000 - 50 = 950.
				if ((readAtInterval = (long?)SumOfPreviousIntervals) == null)
				{
					return null;
				}
				else
				{
					readAtInterval = (long)(SumOfPreviousIntervals.Value * Parent.ActualConsumptionMultiplier);
					long diff = 0;

					if (readAtInterval.Value > Parent.HistoricReading)
					{
						diff = (readAtInterval.Value - Parent.HistoricReading) % (int)Parent.RolloverCode.GetTranslatedRolloverCode();
						diff = (int)Parent.RolloverCode.GetTranslatedRolloverCode() - diff;
					}
					else
					{
						diff = Parent.HistoricReading - readAtInterval.Value;
					}

					return (uint)diff;
				}
			}
		}

		/// <summary>
		/// Read works like RawRead but also reduces the result modulo the rollover. When the excess
		/// is an exact multiple of the rollover, RawRead returns the rollover itself and Read
		/// returns 0.
		/// </summary>
		public override uint? Read
		{
			get
			{
				long? readAtInterval;
				if ((readAtInterval = (long?)SumOfPreviousIntervals) == null)
				{
					return null;
				}
				else
				{
					readAtInterval = (long)(SumOfPreviousIntervals.Value * Parent.ActualConsumptionMultiplier);
					long diff = 0;

					if (readAtInterval.Value > Parent.HistoricReading)
					{
						diff = (readAtInterval.Value - Parent.HistoricReading) % (int)Parent.RolloverCode.GetTranslatedRolloverCode();
						diff = (int)Parent.RolloverCode.GetTranslatedRolloverCode() - diff;
					}
					else
					{
						diff = Parent.HistoricReading - readAtInterval.Value;
					}

					return Convert.ToUInt32(diff % (int)Parent.RolloverCode.GetTranslatedRolloverCode());
				}
			}
		}

		public override int? Consumption
		{
			get
			{
				if (PulseCount == null)
				{
					return null;
				}
				else
				{
					decimal? consumption = PulseCount;
					decimal multiplier = Parent.ActualConsumptionMultiplier;
					// Converting decimal to int truncates toward zero, so -7 × 1.5 = -10.5 gives
					// -10.
					return (int?)((consumption * multiplier));
				}
			}
		}

		public override int? PulseCount
		{
			get
			{
				// Parent must implement IIntervalResponseCentronBridge, since the as-cast yields
				// null otherwise.
				IIntervalResponseCentronBridge parent = Parent as IIntervalResponseCentronBridge;

				//Phase 1
				if (parent.IsPhase1)
				{
					int pulseCount;

					// Phase-1 values are sign-magnitude in 16 bits whatever IsIntervalDataSigned
					// says: 0x0005 is 5 and 0x8005 is -5. Any value whose low 15 bits are 0x7FF0
					// or more is reserved and gives null.
					if ((RawInterval & 0x7FFF) < 32752)
					{
						pulseCount = RawInterval;
					}
					else
					{
						return null;
					}

					return (pulseCount & 0x8000) != 0
						? -(pulseCount & 0x7FFF)
						: pulseCount;
				}
				//Phase 2
				else
				{
					if (IntervalStatus.IsBadInterval()) return null;

					// Forty-day channel-interval parents carry 24-bit values with the sign in bit
					// 23, so 0x800010 is -16. Other parents in this branch use 16 bits with the
					// sign in bit 15.
					if (Parent is FortyDailyChannelIntervalsCentronBridgeResponse)
					{
						return parent.IsIntervalDataSigned && (RawInterval & 0x800000) != 0
							? -(RawInterval & 0x7FFFFF)
							: RawInterval;
					}
					else
					{
						return parent.IsIntervalDataSigned && (RawInterval & 0x8000) != 0
							? -(RawInterval & 0x7FFF)
							: RawInterval;
					}
				}
			}
		}

		public override bool TimeChangedDuringInterval
		{
			// A parent value of -1 matches no index, so then no interval is flagged.
			get { return Index == ((IIntervalResponseCentronBridge)Parent).MostRecentIntervalWithTimeChange; }
		}

		public override IntervalStatus IntervalStatus
		{
			get
			{
				//Phase 2 Intervals
				if (!(Parent as IIntervalResponseCentronBridge).IsPhase1)
				{
					// The exact reserved values are tested before the masked test, which would
					// match them too. So 0xFFFFF3, or 0xFFF3 in the 16-bit branch, ends as
					// UnknownError.
					if (Parent is FortyDailyChannelIntervalsCentronBridgeResponse)
					{
						if (RawInterval == 0xFFFFFF)
						{
							return IntervalStatus.UnusedInterval;
						}
						else if (RawInterval == 0xFFFFF0)
						{
							return IntervalStatus.Overflow;
						}
						else if ((RawInterval & 0xFFFFF0) == 0xFFFFF0)
						{
							return IntervalStatus.UnknownError;
						}
					}
					else
					{
						if (RawInterval == 0xFFFF)
						{
							return IntervalStatus.UnusedInterval;
						}
						else if (RawInterval == 0xFFF0)
						{
							return IntervalStatus.Overflow;
						}
						else if ((RawInterval & 0xFFF0) == 0xFFF0)
						{
							return IntervalStatus.UnknownError;
						}
					}
				}
				//Phase 1
				else
				{
					// Forty-day daily parents mark overflow with bit 15 set, others with it clear.
					// Any other value with low 15 bits of 32752 or more is an error, so for a
					// forty-day parent 0x7FF0 is UnknownError, not an overflow.
					bool isFDCB = Parent is FortyDailyCentronBridgeResponse;

					if (RawInterval == 0xFFFF)
					{
						return IntervalStatus.UnusedInterval;
					}
					else if ((isFDCB && RawInterval == 0xFFF5) || (!isFDCB && RawInterval == 0x7FF5))
					{
						return IntervalStatus.NegativeFlowOverflow;
					}
					else if ((isFDCB && RawInterval == 0xFFF0) || (!isFDCB && RawInterval == 0x7FF0))
					{
						return IntervalStatus.PositiveFlowOverflow;
					}
					else if ((RawInterval & 0x7FFF) >= 32752)
					{
						return IntervalStatus.UnknownError;
					}
				}

				return IntervalStatus.Success;
			}
		}
		#endregion
	}
}
