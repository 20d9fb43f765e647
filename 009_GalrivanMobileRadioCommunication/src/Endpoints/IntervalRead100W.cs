using System;
using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.Endpoints
{
    /// <summary>
    /// One interval of a 100W interval response: the raw interval count, the sum of the newer
    /// intervals, and from them the reading at the end of the interval.
    /// </summary>
    public class IntervalRead100W : IntervalRead
    {
        bool is40D;

        public IntervalRead100W(IIntervalResponse parent, UInt16 rawRead, int? sumOfPreviousIntervals,
            int index, DateTime readDateTime, bool readIs40Daily)
            : base(parent, rawRead, index, readDateTime)
        {
            is40D = readIs40Daily;

            // The running sum is dropped for an invalid historic reading and for bad intervals.
            SumOfPreviousIntervals = parent.HistoricReading != UInt32.MaxValue && !IntervalStatus.IsBadInterval()
                ? sumOfPreviousIntervals
                : null;
        }

        public int? SumOfPreviousIntervals { get; private set; }

        public override UInt32? RawRead
        {
            get
            {
                if (SumOfPreviousIntervals == null || IntervalStatus.IsBadInterval())
                {
                    return null;
                }
                var value = (long)(SumOfPreviousIntervals * Parent.ActualConsumptionMultiplier);
                // A sum above the historic reading means the register rolled over in between.
                if (value > Parent.HistoricReading)
                {
                    uint rollover = (uint)Parent.RolloverCode.GetTranslatedRolloverCode();
                    return rollover - (uint)((value - Parent.HistoricReading) % rollover);
                }
                return (uint)(Parent.HistoricReading - value);
            }
        }

        public override UInt32? Read
        {
            get
            {
                UInt32? rawRead = RawRead;
                return rawRead == null ? null : (UInt32?)(rawRead.Value % (uint)Parent.RolloverCode.GetTranslatedRolloverCode());
            }
        }

        public override Int32? Consumption
        {
            get { return (Int32?)((PulseCount != null) ? (PulseCount * Parent.ActualConsumptionMultiplier) : null); }
        }

        /// <summary>
        /// The pulses of the interval: 40 daily intervals are whole 16-bit counts below 65520,
        /// hourly intervals the low 15 bits below 0x7FF0 (bit 15 flags a time change).
        /// </summary>
        public override Int32? PulseCount
        {
            get
            {
                if (is40D)
                {
                    return RawInterval < 65520 ? RawInterval : (int?)null;
                }
                return (RawInterval & 0x7FFF) < 0x7FF0 ? (RawInterval & 0x7FFF) : (int?)null;
            }
        }

        public override Boolean TimeChangedDuringInterval
        {
            get { return !is40D && (RawInterval < 65520) && ((RawInterval & 32768) == 32768); }
        }

        public override IntervalStatus IntervalStatus
        {
            get
            {
                if (RawInterval == 65520)
                    return IntervalStatus.PositiveFlowOverflow;
                else if (RawInterval == 65535)
                    return IntervalStatus.UnusedInterval;
                else if (RawInterval > 65520)
                    return IntervalStatus.UnknownError;
                else if (!is40D && (RawInterval & 0x7FFF) >= 0x7FF0)
                    return IntervalStatus.UnknownError;
                else
                    return IntervalStatus.Success;
            }
        }
    }
}
