using Galrivan.Mobile.Radio.Communication.SRead.Properties;
using Galrivan.Mobile.Radio.SRead;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Galrivan.Mobile.Radio.Communication.SRead.Endpoints
{
    /// <summary>
    /// Response containing 40 Days of Daily 100W reads
    /// </summary>
    public class FortyDaily100WResponse : TwoWayResponse, IIntervalResponse100S
    {

        /// <summary>
        /// Builds one interval per entry of IntervalCountData, starting at the historic reading's
        /// date and stepping back one day per entry. Entry 0 is the newest day and the last entry
        /// is the oldest. An empty IntervalCountData throws on index 0.
        /// </summary>
        internal FortyDaily100WResponse(SReadPacket packet)
            : base(packet)
        {
			Response = packet as FortyDailyResponsePacket;
            List<IntervalRead100W> intervals = new List<IntervalRead100W>();
            DateTime currentInterval = Response.HistoricReadingDateTime;
            TimeSpan dayDecrement = new TimeSpan(1, 0, 0, 0);
            int? runningSum = 0;

            // The first interval has no predecessors, so its running sum starts at 0.
            intervals.Add(new IntervalRead100W(this, Response.IntervalCountData[0], runningSum, 0, currentInterval, true));
            currentInterval = currentInterval.Subtract(dayDecrement);
            //parse the intervals in reverse order for native bytes
            for (int intervalOffset = 1; intervalOffset < Response.IntervalCountData.Length; intervalOffset++)
            {
                // Each interval carries the total of all newer intervals before it. A null
                // PulseCount adds 0 instead of making the sum null. For example, with pulse counts
                // 5, 3 and 7, the sums passed in are 0, 5 and 8.
                runningSum = intervals[intervalOffset - 1].SumOfPreviousIntervals + intervals[intervalOffset - 1].PulseCount.GetValueOrDefault();
                // The sum is taken from the list built so far, so entries must be added strictly
                // in offset order.
                intervals.Add(new IntervalRead100W(this, Response.IntervalCountData[intervalOffset], runningSum, intervalOffset, currentInterval, true));
                // Daily intervals step back a whole day, so entry n is stamped
                // HistoricReadingDateTime minus n days.
                currentInterval = currentInterval.Subtract(dayDecrement);
            }
            // The collection is exposed read-only, so callers cannot reorder the intervals and
            // break the running sums.
            Intervals = new ReadOnlyCollection<IntervalRead100W>(intervals);
        }

        private FortyDailyResponsePacket Response { get; set; }

        /// <summary>
        /// Gets the 16-bit Historic Reading
        /// </summary>
        public UInt32 HistoricReading
        {
            get { return Response.HistoricReading; }
        }
        /// <summary>
        /// Gets the Date/time stamp of the Historic Reading field in UTC.
        /// </summary>
        public DateTime HistoricReadingDateTime
        {
            get { return Response.HistoricReadingDateTime; }
        }
        /// <summary>
        /// Gets the Actual Consumption Multiplier of this packet instance.
        /// </summary>
        public decimal ActualConsumptionMultiplier
        {
            // The count rate is scaled by the pressure compensation factor, then divided by 10000.
            // For example, a translated count rate of 10 with a factor of 10000 gives 10, and with
            // a factor of 10150 gives 10.15.
            get { return (decimal)(CountRate.GetTranslatedCountRate() * this.PressureCompensation) / 10000m; }
        }
        /// <summary>
        /// Gets the Consumption Multiplier of this packet instance.
        /// This value is used to translate counts into the unit of measure
        /// that the endpoint is configured for.
        /// </summary>
        public decimal ConsumptionMultiplier
        {
            // Unlike ActualConsumptionMultiplier, this value ignores pressure compensation.
            get { return (decimal)CountRate.GetTranslatedCountRate(); }
        }
        /// <summary>
        /// Gets the CountRate of this packet instance.
        /// </summary>
        public CountRate CountRate
        {
            get { return Response.CountRate; }
        }
        /// <summary>
        /// Gets the RolloverCode of this packet instance.
        /// </summary>
        public RolloverCode RolloverCode
        {
            get { return Response.RolloverCode; }
        }
        /// <summary>
        /// Gets the Pressure Comp factor of this packet instance.
        /// </summary>
        public uint PressureCompensation
        {
            get { return Response.PressureCompensationFactor; }
        }
        /// <summary>
        /// Gets the 100 second interval data for all of the intervals in this the packet response
        /// </summary>
        public ReadOnlyCollection<IntervalRead100W> Intervals { get; private set; }

        /// <summary>
        /// Gets the Interval Type of this response.
        /// </summary>
        public IntervalType IntervalType
        {
            get { return Radio.SRead.IntervalType.Total100W; }
        }
        /// <summary>
        /// Gets the sequence number of this current SRead response.
        /// The sequence number is a monotonically increasing value
        /// that starts at 0 and rolls back over at 255 back to 0.
        /// </summary>
        public override byte SequenceNumber
        {
            get { return Response.CommandSeqNum; }
        }
        /// <summary>
        /// Retrieve the interval enumerator to iterate over given interval read.
        /// </summary>
        /// <returns></returns>
        public IEnumerator GetEnumerator()
        {
            return Intervals.GetEnumerator();
        }
    }
    /// <summary>
    /// Response containing a table read of 100W reads
    /// </summary>
    public class TableRead100WResponse : TwoWayResponse, IIntervalResponse100S
    {
        /// <summary>
        /// Constructor.
        /// Instantiate a response from a table read request (0x0402).
        /// </summary>
        /// <param name="packet"></param>
        public TableRead100WResponse(SReadPacket packet)
            : base(packet)
        {
            // Same running-sum construction as the forty-day response, but anchored at the
            // top-of-hour reading and stepping back one hour per entry. An empty IntervalCountData
            // throws on index 0.
            Response = packet as TableReadResponsePacket;
            List<IntervalRead100W> intervals = new List<IntervalRead100W>();
            DateTime currentInterval = Response.TopOfHourReadingDateTime;
            TimeSpan hourDecrement = new TimeSpan(1, 0, 0);
            int? runningSum = 0;

            intervals.Add(new IntervalRead100W(this, Response.IntervalCountData[0], runningSum, 0, currentInterval, false));
            currentInterval = currentInterval.Subtract(hourDecrement);
            //parse the intervals in reverse order for native bytes
            for (int intervalOffset = 1; intervalOffset < Response.IntervalCountData.Length; intervalOffset++)
            {
                // Each running sum is the previous interval's sum plus its pulse count, with a
                // null count treated as 0. For example, counts 2, 4 and 1 give sums 0, 2 and 6.
                runningSum = intervals[intervalOffset - 1].SumOfPreviousIntervals + intervals[intervalOffset - 1].PulseCount.GetValueOrDefault();
                intervals.Add(new IntervalRead100W(this, Response.IntervalCountData[intervalOffset], runningSum, intervalOffset, currentInterval, false));
                // Hourly intervals step back one hour, so entry n is stamped
                // TopOfHourReadingDateTime minus n hours.
                currentInterval = currentInterval.Subtract(hourDecrement);
            }
            Intervals = new ReadOnlyCollection<IntervalRead100W>(intervals);
        }

        private TableReadResponsePacket Response { get; set; }

        /// <summary>
        /// Gets the Top of Hour Reading for this table read.
        /// This is for backwards compatibility.
        /// New code should retrieve the Historic Reading from the 
        /// Intervals collection.
        /// </summary>
        public UInt32 HistoricReading
        {
            get { return Response.TopOfHourReading; }
        }
        /// <summary>
        /// Gets the Date/time stamp of the Top of Hour Reading field in UTC.
        /// This is for backwards compatibility.
        /// New code should retrieve the Historic Reading from the 
        /// Intervals collection.
        /// </summary>
        public DateTime HistoricReadingDateTime
        {
            get { return Response.TopOfHourReadingDateTime; }
        }
        /// <summary>
        /// Gets the Actual Consumption Multiplier of this packet instance.
        /// </summary>
        public decimal ActualConsumptionMultiplier
        {
            // Same formula as the forty-day response: (count rate × pressure factor) / 10000. A
            // factor of 10000 leaves the count rate unchanged.
            get { return (decimal)(CountRate.GetTranslatedCountRate() * this.PressureCompensation) / 10000m; }
        }
        /// <summary>
        /// Gets the Consumption Multiplier of this packet instance.
        /// This value is used to translate counts into the unit of measure
        /// that the endpoint is configured for.
        /// </summary>
        public decimal ConsumptionMultiplier
        {
            get { return (decimal)CountRate.GetTranslatedCountRate(); }
        }
        /// <summary>
        /// Gets the CountRate of this packet instance.
        /// </summary>
        public CountRate CountRate
        {
            get { return Response.CountRate; }
        }
        /// <summary>
        /// Gets the RolloverCode of this packet instance.
        /// </summary>
        public RolloverCode RolloverCode
        {
            get { return Response.RolloverCode; }
        }
        /// <summary>
        /// Gets the Pressure Comp factor of this packet instance.
        /// </summary>
        public uint PressureCompensation
        {
            get { return Response.PressureCompensationFactor; }
        }
        /// <summary>
        /// Gets the 100 second interval data for all of the intervals in this the packet response
        /// </summary>
        public ReadOnlyCollection<IntervalRead100W> Intervals { get; private set; }

        /// <summary>
        /// Gets the Interval Type of this response.
        /// </summary>
        public IntervalType IntervalType
        {
            // Reported as TableRead100W to tell this apart from the daily Total100W response,
            // which has the same shape.
            get { return Radio.SRead.IntervalType.TableRead100W; }
        }
        /// <summary>
        /// Gets the sequence number of this current SRead response.
        /// The sequence number is a monotonically increasing value
        /// that starts at 0 and rolls back over at 255 back to 0.
        /// </summary>
        public override byte SequenceNumber
        {
            get { return Response.CommandSeqNum; }
        }

        /// <summary>
        /// Retrieve the interval enumerator to iterate over given interval read.
        /// </summary>
        /// <returns></returns>
        public IEnumerator GetEnumerator()
        {
            return Intervals.GetEnumerator();
        }
    }
    /// <summary>
    /// Response to the Event Log 100W request.
    /// </summary>
    public class EventLog100WResponse : TwoWayResponse
    {
        internal EventLog100WResponse(SReadPacket packet)
            : base(packet)
        {
            Response = packet as EventLogResponsePacket;
            // The entries are copied into a new list, so later changes to the list do not touch
            // the packet's data.
            EventLogEntries = Response.EventLogData.ToList();
        }
        private EventLogResponsePacket Response { get; set; }
        /// <summary>
        /// Gets the sequence number of the response
        /// </summary>
        public override byte SequenceNumber
        {
            get
            {
                return Response.CommandSeqNum;
            }
        }
        /// <summary>
        /// Returns a list of the event log entries
        /// </summary>
        public IList<EventLogEntry> EventLogEntries { get; private set; }
    }

    /// <summary>
    /// The response to the 20 Day Leak Sensor request of a 100W endpoint. 
    /// </summary>
    public class TwentyDayLeakSensor100WResponse : TwoWayResponse
    {
        internal TwentyDayLeakSensor100WResponse(SReadPacket packet)
            : base(packet)
        {
            Response = packet as TwentyDayLeakSensorResponsePacket;
            // The values are copied into a list. The raw packet data is still used for
            // PassFailCode.
            LeakSensorData = Response.LeakSensorData.ToList();
        }
        private TwentyDayLeakSensorResponsePacket Response { get; set; }
        /// <summary>
        /// Gets the sequence number of the response
        /// </summary>
        public override byte SequenceNumber
        {
            get
            {
                return Response.CommandSeqNum;
            }
        }
        /// <summary>
        /// Returns the LSD values if there is data. 
        /// </summary>
        public IList<uint> LeakSensorData { get; private set; }

        /// <summary>
        /// Returns the status of the leak sensor
        /// </summary>
        public PassFailErrorCode PassFailCode
        {
            get
            {      
                // uint.MaxValue marks an empty slot. The sensor counts as enabled as soon as one
                // slot holds anything else, and all-empty or zero-length data reports
                // NoLeakSensorReadings.
                return Response.LeakSensorData.Any(item => item != uint.MaxValue)
                    ? PassFailErrorCode.Success
                    : PassFailErrorCode.NoLeakSensorReadings;
            }
        }
        
        /// <summary>
        /// Returns the firmware version. 
        /// </summary>
        public byte LeakSensorFirmwareVersion
        {
            get
            {
                return Response.LeakSensorFirmwareVersion;
            }
        }
        /// <summary>
        /// Returns the hardware version. 
        /// </summary>
        public byte LeakSensorHardwareVersion
        {
            get
            {
                return Response.LeakSensorHardwareVersion;
            }
        }
        /// <summary>
        /// Returns the date of the reading. This is determined by taking the 20 day reading retrieved
        /// and determining the proper date. All dates are in UTC.  
        /// </summary>
        public DateTime? LastReadingDateTime
        {
            get
            {
                // Null when the sensor is not enabled. Otherwise the collection time is truncated
                // to midnight UTC, so 14:37 on some day becomes 00:00 of that same day.
                return PassFailCode == PassFailErrorCode.NoLeakSensorReadings
                    ? (DateTime?)null
                    : new DateTime(Response.CollectionTimeUTC.Year, Response.CollectionTimeUTC.Month, Response.CollectionTimeUTC.Day, 0, 0, 0, DateTimeKind.Utc);
            }
        }
    }

    /// <summary>
    /// The response to the OpenWay 12 and 50 ESS request
    /// </summary>
    public class OpenWayLeakSensor100WResponse : TwoWayResponse
    {
        internal OpenWayLeakSensor100WResponse(SReadPacket packet)
            : base(packet)
        {
            // Intervals holds pairs laid out as reading, info bytes, reading, info bytes, and so
            // on.
            Response = packet as OpenWayLeakSensorResponsePacket;           
            LeakSensorData = new List<LeakSensorReading>();

            // Steps two entries at a time. Each pair becomes one LeakSensorReading, so three pairs
            // (six entries) give three readings.
            for (var x = 0; x < Response.Intervals.Length; x += 2)
            {
                LeakSensorData.Add(new LeakSensorReading(Response.Intervals[x], Response.Intervals[x + 1]));
            }
        }

        private OpenWayLeakSensorResponsePacket Response { get; }
        /// <summary>
        /// Gets the sequence number of the response
        /// </summary>
        public override byte SequenceNumber
        {
            get
            {
                return Response.CommandSeqNum;
            }
        }
        /// <summary>
        /// Returns the status of the leak sensor
        /// </summary>
        public PassFailErrorCode PassFailCode
        {
            get
            {
                // Counts as successful if at least one interval is not the all-ones bad marker. No
                // intervals at all reports NoLeakSensorReadings.
                return LeakSensorData.Any(item => !item.IsBadInterval)
                    ? PassFailErrorCode.Success
                    : PassFailErrorCode.NoLeakSensorReadings;
            }
        }

        /// <summary>
        /// Returns the date of the reading. 
        /// </summary>
        public DateTime? LastReadingDateTime
        {
            get
            {
                // Null when no good interval exists. Otherwise this is the packet's requested
                // reading time, not a truncated date.
                return PassFailCode == PassFailErrorCode.NoLeakSensorReadings
                    ? (DateTime?)null
                    : Response.RequestedReadingDateTime;
            }
        }
        /// <summary>
        /// Returns the LSD Interval values if there are any
        /// </summary>
        public IList<LeakSensorReading> LeakSensorData { get; }
    }

    /// <summary>
    /// An LSD interval from the OpenWay round trip LSD reads. 
    /// </summary>
    public struct LeakSensorReading
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        /// <param name="reading"></param>
        /// <param name="infoBytes"></param>
        public LeakSensorReading(ulong reading, ulong infoBytes)
        {
            // A value type holding one raw reading and its packed information bytes. The named
            // properties below each pull one byte out of InformationBytes.
            this.Reading = reading;
            this.InformationBytes = infoBytes;
        }
        /// <summary>
        /// Gets the LSD Reading
        /// </summary>
        public ulong Reading { get; }
        /// <summary>
        /// The information bytes that further explains the reading. 
        /// </summary>
        public ulong InformationBytes { get; }
        /// <summary>
        /// Gets the LSD TimeSeries 1 value of the interval
        /// </summary>
        public byte TimeSeries1
        {
            get
            {
                return (byte)((this.InformationBytes & 0xff00000000) >> 32);
            }
        }
        /// <summary>
        /// Gets the LSD TimeSeries 2 value of the interval
        /// </summary>
        public byte TimeSeries2
        {
            get
            {
                // Takes the byte at bits 24 to 31 of InformationBytes.
                return (byte)((this.InformationBytes & 0x0000ff000000)>> 24);
            }
        }
        /// <summary>
        /// Gets the LSD Gain value of the interval
        /// </summary>
        public byte Gain
        {
            get
            {
                // Takes the byte at bits 16 to 23.
                return (byte)((this.InformationBytes & 0x00000000ff0000) >> 16);
            }
        }
        /// <summary>
        /// Gets the LSD information byte 1 value of the interval
        /// </summary>
        public byte StatisticalInfo1
        {
            get
            {
                // Takes the byte at bits 8 to 15.
                return (byte)((this.InformationBytes & 0x00000000000000ff00) >> 8);
            }
        }
        /// <summary>
        /// Gets the LSD information byte 2 value of the interval
        /// </summary>
        public byte StatisticalInfo2
        {
            get
            {
                // Takes the lowest byte, bits 0 to 7.
                return (byte)(this.InformationBytes & 0x000000000000ff);
            }
        }
        /// <summary>
        /// Determines equality for instances of this case.
        /// </summary>
        /// <param name="obj">The object to be compared to this instance.</param>
        /// <returns>
        /// <see langword="true" /> if the specified object is equal to this instance;
        /// otherwise, <see langword="false" />
        /// </returns>
        public override bool Equals(object obj)
        {
            if (!(obj is LeakSensorReading))
                return false;
            // Falls back to the == operator, which compares both Reading and InformationBytes.
            return this == (LeakSensorReading)obj;
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>
        /// 32-bit signed integer hash code
        /// </returns>
        public override int GetHashCode()
        {
            // Overflow is fine, just wrap
            unchecked
            {
                // Combines both fields with the 17/23 pattern so that equal instances always hash
                // equally, matching the == operator.
                int hash = 17;
                hash = hash * 23 + this.Reading.GetHashCode();
                hash = hash * 23 + this.InformationBytes.GetHashCode();
                return hash;
            }
        }
        /// <summary>
        /// Determines whether two instances of this <see cref="LeakSensorReading" />struct are equal.
        /// </summary>
        public static bool operator ==(LeakSensorReading x, LeakSensorReading y)
        {
            // Two readings are equal only when both the reading and the information bytes match.
            return x.Reading == y.Reading && x.InformationBytes == y.InformationBytes;
        }

        /// <summary>
        /// Determines whether two instances of this <see cref="LeakSensorReading" />struct are not equal.
        /// </summary>
        public static bool operator !=(LeakSensorReading x, LeakSensorReading y)
        {
            // Kept as the exact negation of == so the two operators never disagree.
            return x.Reading != y.Reading || x.InformationBytes != y.InformationBytes;
        }
        /// <summary>
        /// Determines if this value represents a bad interval or not
        /// </summary>
        public bool IsBadInterval
        {
            get
            {
                // A bad interval requires both fields to be all-ones. A filler reading alone with
                // other info bytes is not treated as bad.
                return this.Reading == 0xffffffffffffffff && this.InformationBytes == 0xffffffffff;
            }
        }
    }
    /// <summary>
    /// Response to the 100W check legacy parameters request.
    /// </summary>
    public class CheckLegacyParameters100WResponse : TwoWayResponse
    {
        internal CheckLegacyParameters100WResponse(SReadPacket packet)
            : base(packet)
        {
            // A plain pass-through over the Check-0 packet. Nullable properties are null when the
            // packet did not carry that field.
            Response = packet as Check0ResponsePacket;
        }
        /// <summary>
        /// Contains the response for the Check-0 Command. 
        /// </summary>
        private Check0ResponsePacket Response { get; set; }

        #region Instance ID(s)
        /// <summary>
        /// Returns the UtilityId if present.
        /// </summary>
        public ushort? UtilityId
        {
            get
            {
                return Response.UtilityId;
            }
        }

        /// <summary>
        /// Returns the EncoderDriverType if present.
        /// </summary>
        public byte? EncoderDriverType
        {
            get
            {
                return Response.EncoderDriverType;
            }
        }
        #endregion

        /// <summary>
        /// Returns the InitialReading if present.
        /// </summary>
        public uint? InitialReading
        {
            get
            {
                return Response.InitialReading;
            }
        }

        /// <summary>
        /// Returns the ApplicationField if present.
        /// </summary>
        public ushort? ApplicationField
        {
            get
            {
                return Response.ApplicationField;
            }
        }

        /// <summary>
        /// Returns the LockType if present.
        /// </summary>
        public byte? LockType
        {
            get
            {
                return Response.LockType;
            }
        }

        /// <summary>
        /// Returns the ExternalAntenna if present.
        /// </summary>
        public bool? ExternalAntenna
        {
            get
            {
                return Response.ExternalAntenna;
            }
        }

        /// <summary>
        /// Returns the Prescaler if present.
        /// </summary>
        public byte? Prescaler
        {
            get
            {
                return Response.Prescaler;
            }
        }

        /// <summary>
        /// Returns the CountRate if present.
        /// </summary>
        public byte? CountRate
        {
            get
            {
                return Response.CountRate;
            }
        }

        /// <summary>
        /// Returns the PulseSteeringRollover if present.
        /// </summary>
        public byte? Rollover
        {
            get
            {
                return Response.Rollover;
            }
        }

        #region Pressure Comp
        /// <summary>
        /// Returns the Pressure Compensation Value if present.
        /// </summary>
        public uint PressureComp
        {
            get
            {
                // Unlike the other fields this one is not nullable, so an absent value cannot be
                // told apart from a real value.
                return Response.PressureComp;
            }
        }
        #endregion

        #region Cut Wire
        /// <summary>
        /// Returns the CountSampleWidth if present.
        /// </summary>
        public ushort? CountSampleWidth
        {
            get
            {
                return Response.CountSampleWidth;
            }
        }

        /// <summary>
        /// Returns the CutOrientation if present.
        /// </summary>
        public ushort? CutOrientation
        {
            get
            {
                return Response.CutOrientation;
            }
        }

        /// <summary>
        /// Returns the CountSampleRate if present.
        /// </summary>
        public ushort? CountSampleRate
        {
            get
            {
                return Response.CountSampleRate;
            }
        }

        /// <summary>
        /// Returns the CutPeriod if present.
        /// </summary>
        public ushort? CutPeriod
        {
            get
            {
                return Response.CutPeriod;
            }
        }

        /// <summary>
        /// Returns the CutThreshold if present.
        /// </summary>
        public byte? CutThreshold
        {
            get
            {
                return Response.CutThreshold;
            }
        }
        #endregion

        #region Leak
        /// <summary>
        /// Returns the LeakPeriod if present.
        /// </summary>
        public ushort? LeakPeriod
        {
            get
            {
                return Response.LeakPeriod;
            }
        }

        /// <summary>
        /// Returns the LeakThreshold if present.
        /// </summary>
        public byte? LeakThreshold
        {
            get
            {
                return Response.LeakThreshold;
            }
        }
        #endregion

        #region Reverse Flow
        /// <summary>
        /// Returns the ReversePeriod if present.
        /// </summary>
        public ushort? ReversePeriod
        {
            get
            {
                return Response.ReversePeriod;
            }
        }

        /// <summary>
        /// Returns the ReverseThreshold if present.
        /// </summary>
        public byte? ReverseThreshold
        {
            get
            {
                return Response.ReverseThreshold;
            }
        }
        #endregion

        #region External Magnet
        /// <summary>
        /// Returns the MobileHiPowerBubbleup if present.
        /// </summary>
        public byte? MobileHiPowerBubbleup
        {
            get
            {
                return Response.MobileHiPowerBubbleup;
            }
        }

        /// <summary>
        /// Returns the CountHiDebounce if present.
        /// </summary>
        public byte? CountHiDebounce
        {
            get
            {
                return Response.CountHiDebounce;
            }
        }

        /// <summary>
        /// Returns the HiDebounceSampleRate if present.
        /// </summary>
        public ushort? HiDebounceSampleRate
        {
            get
            {
                return Response.HiDebounceSampleRate;
            }
        }

        /// <summary>
        /// Returns the CountLoDebounce if present.
        /// </summary>
        public byte? CountLoDebounce
        {
            get
            {
                return Response.CountLoDebounce;
            }
        }
        /// <summary>
        /// Returns the LoDebounceSampleRate if present.
        /// </summary>
        public ushort? LoDebounceSampleRate
        {
            get
            {
                return Response.LoDebounceSampleRate;
            }
        }
        #endregion

        #region Battery
        /// <summary>
        /// Returns the BatteryGaugeTripPoint if present.
        /// </summary>
        public byte? BatteryGaugeTripPoint
        {
            get
            {
                return Response.BatteryGaugeTripPoint;
            }
        }
        #endregion

        /// <summary>
        /// Returns the Sequence Number.
        /// </summary>
        public override byte SequenceNumber
        {
            get
            {
                return Response.CommandSeqNum;
            }
        }
    }
}
