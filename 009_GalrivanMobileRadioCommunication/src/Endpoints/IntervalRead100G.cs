using System;
using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.Endpoints
{
    /// <summary>
    /// Class to handle 100G specific functionality of IntervalReads
    /// </summary>
    public class IntervalRead100G : IntervalRead
    {
        EndpointType EndpointType;
        bool is40D;

        /// <summary>
        /// Null means no cumulative Read or RawRead can be worked out for this interval.
        /// </summary>
        internal readonly int? SumOfPreviousIntervals = 0;

        /// <summary>
        /// Constructor for a 100G Interval Read
        /// </summary>
        /// <param name="parent">Interval Response Object (contains the header information)</param>
        /// <param name="endpointType">This endpoint's endpoint type</param>
        /// <param name="rawRead">Interval contents as parsed into a 16-bit integer</param>
        /// <param name="sumOfPreviousIntervals">The calculated sum of the previous intervals read from this endpoint</param>
        /// <param name="index">The position of this interval in the array of interval reads parsed from the response packet that contains this read</param>
        /// <param name="readDateTime">The interval read date time of this read</param>
        /// <param name="readIs40Daily">Defines whether this is a 40 Daily read or not</param>
        public IntervalRead100G(IIntervalResponse parent, byte endpointType, int rawRead,
            int? sumOfPreviousIntervals,
            int index, DateTime readDateTime, bool readIs40Daily = false)
            : base(parent, rawRead, index, readDateTime)
        {
            EndpointType = (EndpointType)endpointType;
            is40D = readIs40Daily;

            // The running sum is dropped when the historic reading is UInt32.MaxValue, or when the
            // interval is bad for any reason other than cannot calculate, encoder unreadable or
            // encoder digit error; those three still keep it.
            SumOfPreviousIntervals = parent.HistoricReading != UInt32.MaxValue &&
                                     !(IntervalStatus.IsBadInterval() && (this.IntervalStatus != IntervalStatus.CantCalculateInterval &&
                                                                          this.IntervalStatus != IntervalStatus.CouldNotReadEncoder && this.IntervalStatus != IntervalStatus.EncoderDigitError))
                ? sumOfPreviousIntervals
                : null;

        }

        /// <summary>
        /// Only the listed types use the flow-direction and status encoding below; all others use
        /// the plain 15-bit decoding.
        /// </summary>
        private bool IsvalidEndpointType()
        {
            if (EndpointType == EndpointType.E650W50 ||
                EndpointType == EndpointType.E650W75 ||
                EndpointType == EndpointType.C28 ||
                EndpointType == EndpointType.C50 ||
                EndpointType == EndpointType.C100 ||
                EndpointType == EndpointType.C180 ||
                EndpointType == EndpointType.D30 ||
                EndpointType == EndpointType.D50 ||
                EndpointType == EndpointType.D100 ||
                EndpointType == EndpointType.D180 ||
                EndpointType == EndpointType.M50 ||
                EndpointType == EndpointType.M100 ||
                EndpointType == EndpointType.M180)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the read value for this read
        /// </summary>
        public override UInt32? RawRead
        {
            get
            {
                // Null whenever the sum was dropped or the interval status is bad, so callers must
                // handle a missing value.
                if (SumOfPreviousIntervals != null && !IntervalStatus.IsBadInterval())
                {
                    var value = (long)(SumOfPreviousIntervals * Parent.ActualConsumptionMultiplier);

                    //Added a missing rounding error to BL100G SUM value calculation: ACN3RD-32
                    UInt32 reading = 0;
                    // When the scaled sum exceeds the historic reading, the counter has wrapped
                    // backwards through the rollover. Example: rollover 10000, historic 100, value
                    // 300 gives (300-100)%10000 = 200, then 10000-200 = 9800.
                    if (value > Parent.HistoricReading)
                    {
                        reading = (uint)((value - Parent.HistoricReading) % (Parent.RolloverCode.GetTranslatedRolloverCode()));
                        reading = (uint)Parent.RolloverCode.GetTranslatedRolloverCode() - reading;
                    }
                    else
                        reading = (uint)(Parent.HistoricReading - value);

                    return reading;
                }
                return null;
            }
        }

        /// <summary>
        /// Returns the total read value for this read
        /// </summary>
        public override UInt32? Read
        {
            get
            {
                if (SumOfPreviousIntervals != null && !IntervalStatus.IsBadInterval())
                {
                    var value = (long)(SumOfPreviousIntervals * Parent.ActualConsumptionMultiplier);

                    //Added a missing rounding error to BL100G SUM value calculation: ACN3RD-32
                    UInt32 reading = 0;
                    if (value > Parent.HistoricReading)
                    {
                        reading = (uint)((value - Parent.HistoricReading) % (Parent.RolloverCode.GetTranslatedRolloverCode()));
                        reading = (uint)Parent.RolloverCode.GetTranslatedRolloverCode() - reading;
                    }
                    else
                        reading = (uint)(Parent.HistoricReading - value);

                    // Unlike RawRead, the result is reduced modulo the rollover, so a result that
                    // equals the rollover value (from a zero remainder above) becomes 0.
                    return (uint)(reading % Parent.RolloverCode.GetTranslatedRolloverCode());
                }
                return null;
            }
        }

        /// <summary>
        /// Returns the amount of consumption represented by this interval
        /// </summary>
        public override Int32? Consumption
        {
            get
            {
                // Null whenever PulseCount is null; a negative pulse count gives negative
                // consumption.
                return (Int32?)((PulseCount != null) ? (PulseCount * Parent.ActualConsumptionMultiplier) : null);
            }
        }

        // NOTE:  The pulse count returned in an interval read can represent negative numbers if the meter is reading both directions.
        // This function will attempt to determine if the pulses detected are forward or reverse.
        /// <summary>
        /// Returns the number of pulses represented by this interval
        /// </summary>
        public override Int32? PulseCount
        {
            get
            {
                if (IsvalidEndpointType())
                {
                    Int32 pulseCount;

                    // Values in these ranges are read as reverse flow: 40 Daily uses 60001..65519,
                    // other reads use 28751..32751.
                    Int32 rangeLowerLimit = is40D ? 60001 : 28751;
                    Int32 rangeHigherLimit = is40D ? 65519 : 32751;

                    if (is40D)
                    {
                        // In 40 Daily reads, 65520 and above are status codes, not pulses.
                        if (RawInterval < 65520)
                            pulseCount = RawInterval;
                        else
                            return null;
                    }
                    else
                    {
                        // The top bit is the time-change flag, so only the low 15 bits count;
                        // 0x7FF0 and above are status codes.
                        if ((RawInterval & 0x7FF0) < 0x7FF0)
                            pulseCount = RawInterval & 0x7FFF;
                        else
                            return null;
                    }

                    // For any pulseCount between rangeLoweLimit and rangeHigherlimit
                    // subtract them from the rangeLowerLimit
                    // Check and suppport for Boundary cases
                    if ((pulseCount >= rangeLowerLimit) && (pulseCount <= rangeHigherLimit))
                        pulseCount = ((0 - pulseCount) + rangeLowerLimit);

                    return pulseCount;
                }
                else
                {
                    // Other endpoint types ignore bit 15, never report reverse flow, and return
                    // null for 0x7FF0 and above.
                    if ((RawInterval & 0x7FFF) < 0x7FF0)
                        return (RawInterval & 0x7FFF);
                    return null;
                }
            }
        }


        /// <summary>
        /// Determines if a time change has occurred during this interval read
        /// </summary>
        public override Boolean TimeChangedDuringInterval
        {
            get
            {
                // 40 Daily Endpoints don't store time changes this way
                if (is40D)
                    return false;

                // Bit 15 signals a time change, except that 65535 (unused) has every bit set;
                // other types also exclude all values from 65520 up.
                if (IsvalidEndpointType())
                    return (RawInterval != 65535) && ((RawInterval & 32768) == 32768);
                else
                    return (RawInterval < 65520) && ((RawInterval & 32768) == 32768);
            }
        }

        /// <summary>
        /// Status of reading
        /// </summary>
        public override IntervalStatus IntervalStatus
        {
            get
            {
                if (IsvalidEndpointType())
                {
                    if (is40D)
                    {
                        // 40 Daily codes are whole 16-bit values from 65520 up; any code not
                        // listed counts as an unknown error.
                        if (RawInterval == 65535)
                            return IntervalStatus.UnusedInterval;
                        else if (RawInterval == 65527)
                            return IntervalStatus.CantCalculateInterval;
                        else if (RawInterval == 65525)
                            return IntervalStatus.NegativeFlowOverflow;
                        else if (RawInterval == 65520)
                            return IntervalStatus.PositiveFlowOverflow;
                        else if (RawInterval > 65520)
                            return IntervalStatus.UnknownError;
                        else
                            return IntervalStatus.Success;
                    }
                    else
                    {
                        // Bit 15 is masked off first, so a status code is recognised whether or
                        // not the time-change flag is set.
                        if ((RawInterval & 0x7FFF) == 32767)
                            return IntervalStatus.UnusedInterval;
                        else if ((RawInterval & 0x7FFF) == 32758)
                            return IntervalStatus.OldestIntervalIsSummation;
                        else if ((RawInterval & 0x7FFF) == 32757)
                            return IntervalStatus.NegativeFlowOverflow;
                        else if ((RawInterval & 0x7FFF) == 32755)
                            return IntervalStatus.CouldNotReadEncoder;
                        else if ((RawInterval & 0x7FFF) == 32754)
                            return IntervalStatus.EncoderDigitError;
                        else if ((RawInterval & 0x7FFF) == 32752)
                            return IntervalStatus.PositiveFlowOverflow;
                        else if ((RawInterval & 0x7FFF) > 32752)
                            return IntervalStatus.UnknownError;
                        else
                            return IntervalStatus.Success;
                    }
                }

                // Non-SR like Endpoints - unused with this Endpoint type
                if (RawInterval == 65520)
                    return IntervalStatus.PositiveFlowOverflow;
                else if (RawInterval == 65535)
                    return IntervalStatus.UnusedInterval;
                else if (RawInterval > 65520)
                    return IntervalStatus.UnknownError;
                else if ((RawInterval & 0x7FFF) >= 0x7FF0)
                    return IntervalStatus.UnknownError;
                else
                    return IntervalStatus.Success;
            }
        }
    }
}
