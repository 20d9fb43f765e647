using Galrivan.Mobile.Radio.SRead;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Galrivan.Mobile.Radio.Communication.SRead.Endpoints
{
    /// <summary>
    /// Read 24 Hourly-100G endpoint response.
    /// </summary>
    public class TwentyFourHourly100GResponse : TwoWayResponse, IIntervalResponse100S
    {
        /// <summary>
        /// Constructor for <see cref="TwentyFourHourly100GResponse"></see>
        /// </summary>
        /// <param name="packet">Read 24 Hourly packet</param>
        internal TwentyFourHourly100GResponse(SReadPacket packet)
            : base(packet)
        {
            // The cast yields null for any other packet type, and the first use of Response below
            // then throws.
            Response = packet as TwentyFourHourlyResponsePacket;

            // Entry 0 is the newest interval, and each later entry steps one hour further back.
            List<IntervalRead100G> intervals = new List<IntervalRead100G>();

            // A packet with no interval data throws on the index just below, because the first
            // entry is added before the loop.
            DateTime datetime = Response.HistoricReadingDateTime;
            TimeSpan subtractHour = new TimeSpan(1, 0, 0);

            //First entry directly from YC's timestamp
            int? sumOfPreviousIntervals = IntervalType == IntervalType.Hourly ? 0 : (int?)null;
            // Entry 0 is stamped with the historic reading time itself, and its running sum starts
            // at zero.
            intervals.Add(new IntervalRead100G(this, EndpointType, (int)Response.IntervalCountData[0], sumOfPreviousIntervals, 0, datetime, false));
            datetime = datetime.Subtract(subtractHour);
            for (int i = 1; i < Response.IntervalCountData.Length; i++)
            {
                // The running sum is the total of every newer interval. For counts 5, 3, 7 the
                // sums are 0, 5, 8. A missing pulse count adds zero, and a null sum stays null.
                sumOfPreviousIntervals = sumOfPreviousIntervals == null ? null : (int?)(sumOfPreviousIntervals + intervals[i - 1].PulseCount.GetValueOrDefault());
                intervals.Add(new IntervalRead100G(this, EndpointType, (int)Response.IntervalCountData[i], sumOfPreviousIntervals, i, datetime, false));
                datetime = datetime.Subtract(subtractHour);
            }

            // The list is wrapped read-only so callers can't change the order or the sums the
            // constructor built.
            Intervals = new ReadOnlyCollection<IntervalRead100G>(intervals);
        }

        private TwentyFourHourlyResponsePacket Response { get; set; }

        /// <summary>
        /// The Historical Reading
        /// </summary>
        public uint HistoricReading => Response.HistoricReading;

        /// <summary>
        /// The Historic Datetime
        /// </summary>
        public DateTime HistoricReadingDateTime => Response.HistoricReadingDateTime;

        /// <summary>
        /// The actual consumption multiplier
        /// </summary>
        public decimal ActualConsumptionMultiplier => (decimal)Response.CountRate.GetTranslatedCountRate() * (Packet.IsIntelis100sEndpointType ? (decimal)10000 : PressureCompensation) / 10000;

        /// <summary>
        /// The Consumption Multiplier
        /// </summary>
        public decimal ConsumptionMultiplier => (decimal)Response.CountRate.GetTranslatedCountRate();

        /// <summary>
        /// The count rate
        /// </summary>
        public CountRate CountRate => Response.CountRate;

        /// <summary>
        /// The Rollover Code
        /// </summary>
        public RolloverCode RolloverCode => Response.RolloverCode;

        /// <summary>
        /// The Pressure Compensation Factor
        /// </summary>
        public uint PressureCompensation => Response.PressureCompensationFactor;

        /// <summary>
        /// A collection of 24 Hourly Intervals
        /// </summary>
        public ReadOnlyCollection<IntervalRead100G> Intervals { get; private set; }

        /// <summary>
        /// 24 hourly is always hourly
        /// </summary>
        public IntervalType IntervalType { get { return IntervalType.Hourly; } }

        /// <summary>
        /// Gets an enumerator that iterates through this collection.
        /// </summary>
        /// <returns></returns>
        public IEnumerator GetEnumerator()
        {
            // This enumerates the intervals, newest first.
            return Intervals.GetEnumerator();
        }

        /// <summary>
        /// The sequence number associated with the device sending the response.
        /// </summary>
        public override byte SequenceNumber => Response.CommandSeqNum;
    }

    /// <summary>
    /// Read 40 Daily-100G endpoint response.
    /// </summary>
    public class FortyDaily100GResponse : TwoWayResponse, IIntervalResponse100S
    {
        /// <summary>
        /// Constructor for <see cref="FortyDaily100GResponse"></see>
        /// </summary>
        /// <param name="packet">Read 40 Daily packet</param>
        internal FortyDaily100GResponse(SReadPacket packet)
            : base(packet)
        {
            // This follows the hourly constructor, but steps by days and flags each interval as
            // daily.
            Response = packet as FortyDailyResponsePacket;

            List<IntervalRead100G> intervals = new List<IntervalRead100G>();

            DateTime datetime = Response.HistoricReadingDateTime;
            TimeSpan subtractDay = new TimeSpan(1, 0, 0, 0);

            //First entry directly from YC's timestamp
            int? sumOfPreviousIntervals = (int?)0;
            intervals.Add(new IntervalRead100G(this, EndpointType, (int)Response.IntervalCountData[0], sumOfPreviousIntervals, 0, datetime, true));
            datetime = datetime.Subtract(subtractDay);
            for (int i = 1; i < Response.IntervalCountData.Length; i++)
            {
                // For daily counts 10, 12 the sums are 0, 10, and the dates run back one day per
                // entry.
                sumOfPreviousIntervals = sumOfPreviousIntervals == null ? null : (int?)(sumOfPreviousIntervals + intervals[i - 1].PulseCount.GetValueOrDefault());
                intervals.Add(new IntervalRead100G(this, EndpointType, (int)Response.IntervalCountData[i], sumOfPreviousIntervals, i, datetime, true));
                datetime = datetime.Subtract(subtractDay);
            }

            Intervals = new ReadOnlyCollection<IntervalRead100G>(intervals);
        }

        private FortyDailyResponsePacket Response { get; set; }

        /// <summary>
        /// The Historical Reading
        /// </summary>
        public uint HistoricReading => Response.HistoricReading;

        /// <summary>
        /// The Historic Datetime
        /// </summary>
        public DateTime HistoricReadingDateTime => Response.HistoricReadingDateTime;

        /// <summary>
        /// The actual consumption multiplier
        /// </summary>
        public decimal ActualConsumptionMultiplier => (decimal)Response.CountRate.GetTranslatedCountRate() * (Packet.IsIntelis100sEndpointType ? (decimal)10000 : PressureCompensation) / 10000;

        /// <summary>
        /// The Consumption Multiplier
        /// </summary>
        public decimal ConsumptionMultiplier => (decimal)Response.CountRate.GetTranslatedCountRate();

        /// <summary>
        /// The count rate
        /// </summary>
        public CountRate CountRate => Response.CountRate;

        /// <summary>
        /// The Rollover Code
        /// </summary>
        public RolloverCode RolloverCode => Response.RolloverCode;

        /// <summary>
        /// The Pressure Compensation Factor
        /// </summary>
        public uint PressureCompensation => Response.PressureCompensationFactor;

        /// <summary>
        /// A collection of 40 Daily Intervals
        /// </summary>
        public ReadOnlyCollection<IntervalRead100G> Intervals { get; private set; }

        /// <summary>
        /// This is always Daily
        /// </summary>
        public IntervalType IntervalType { get { return IntervalType.Daily; } }

        /// <summary>
        /// Gets an enumerator that iterates through this collection.
        /// </summary>
        /// <returns></returns>
        public IEnumerator GetEnumerator()
        {
            return Intervals.GetEnumerator();
        }

        /// <summary>
        /// The sequence number associated with the device sending the response.
        /// </summary>
        public override byte SequenceNumber => Response.CommandSeqNum;
    }

    /// <summary>
    /// c# wrapper for Read Table 131
    /// </summary>
    public class TableRead100GResponse : TwoWayResponse, IIntervalResponse100S
    {
        public TableRead100GResponse(SReadPacket packet) : base(packet)
        {
            // Table 131 intervals count back hourly from the top-of-hour reading time rather than
            // a historic time.
            Response = packet as TableReadResponsePacket;

            List<IntervalRead100G> intervals = new List<IntervalRead100G>();

            DateTime datetime = Response.TopOfHourReadingDateTime;
            TimeSpan subtractHour = new TimeSpan(1, 0, 0);

            //First entry directly from YC's timestamp
            int? sumOfPreviousIntervals = IntervalType == IntervalType.Hourly ? 0 : (int?)null;
            intervals.Add(new IntervalRead100G(this, EndpointType, (int)Response.IntervalCountData[0], sumOfPreviousIntervals, 0, datetime, false));
            datetime = datetime.Subtract(subtractHour);
            for (int i = 1; i < Response.IntervalCountData.Length; i++)
            {
                // The running sum is built the same way as in the 24-hourly response.
                sumOfPreviousIntervals = sumOfPreviousIntervals == null ? null : (int?)(sumOfPreviousIntervals + intervals[i - 1].PulseCount.GetValueOrDefault());
                intervals.Add(new IntervalRead100G(this, EndpointType, (int)Response.IntervalCountData[i], sumOfPreviousIntervals, i, datetime, false));
                datetime = datetime.Subtract(subtractHour);
            }

            Intervals = new ReadOnlyCollection<IntervalRead100G>(intervals);
        }

        private TableReadResponsePacket Response { get; set; }

        /// <summary>
        /// The Historical Reading
        /// </summary>
        public uint HistoricReading => Response.TopOfHourReading;

        /// <summary>
        /// The Historic Datetime
        /// </summary>
        public DateTime HistoricReadingDateTime => Response.TopOfHourReadingDateTime;

        /// <summary>
        /// The actual consumption multiplier
        /// </summary>
        public decimal ActualConsumptionMultiplier => (decimal)Response.CountRate.GetTranslatedCountRate() * (Packet.IsIntelis100sEndpointType ? (decimal)10000 : PressureCompensation) / 10000;

        /// <summary>
        /// The Consumption Multiplier
        /// </summary>
        public decimal ConsumptionMultiplier => (decimal)Response.CountRate.GetTranslatedCountRate();

        /// <summary>
        /// The count rate
        /// </summary>
        public CountRate CountRate => Response.CountRate;

        /// <summary>
        /// The Rollover Code
        /// </summary>
        public RolloverCode RolloverCode => Response.RolloverCode;

        /// <summary>
        /// The Pressure Compensation Factor
        /// </summary>
        public uint PressureCompensation => Response.PressureCompensationFactor;

        /// <summary>
        /// A collection of 24 Hourly Intervals
        /// </summary>
        public ReadOnlyCollection<IntervalRead100G> Intervals { get; private set; }

        /// <summary>
        /// 24 hourly is always hourly
        /// </summary>
        public IntervalType IntervalType { get { return IntervalType.Hourly; } }

        /// <summary>
        /// Gets an enumerator that iterates through this collection.
        /// </summary>
        /// <returns></returns>
        public IEnumerator GetEnumerator()
        {
            return Intervals.GetEnumerator();
        }

        /// <summary>
        /// The sequence number associated with the device sending the response.
        /// </summary>
        public override byte SequenceNumber => Response.CommandSeqNum;
    }

    /// <summary>
    /// This holds a Check16 reply with the fault counter and the collection time.
    /// </summary>
    public class CheckHardFaultResponse : TwoWayResponse
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="packet">The packet</param>
        internal CheckHardFaultResponse(SReadPacket packet)
            : base(packet)
        {
            Response = packet as Check16ResponsePacket;
        }

        private Check16ResponsePacket Response { get; set; }

        /// <summary>
        /// Meter's fault counter - how many times exception handler has run since the last code download
        /// </summary>
        public uint FaultCounter => Response.FaultCounter;

        /// <summary>
        /// The time of the response in UTC.
        /// </summary>
        public DateTime CollectionTimeInUTC => Response.CollectionTimeUTC;

        /// <summary>
        /// The sequence number associated with the device sending the response.
        /// </summary>
        public override byte SequenceNumber => Response.CommandSeqNum;
    }

    /// <summary>
    /// This exposes the Check0 legacy settings, where a null member means the value was not valid
    /// in the reply.
    /// </summary>
    public class CheckLegacyParameters100GResponse : TwoWayResponse
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="packet">The packet</param>
        internal CheckLegacyParameters100GResponse(SReadPacket packet)
            : base(packet)
        {
            Response = packet as Check0ResponsePacket;
        }

        private Check0ResponsePacket Response { get; set; }

        /// <summary>
        /// Application layer identifier (enumeration). The unique identifier of the utility that owns this specific network.  Null if not valid
        /// </summary>
        public ushort? UtilityId => Response.UtilityId;

        /// <summary>
        /// Meter lock type enumeration, null if not valid.
        /// </summary>
        public byte? LockType => Response.LockType; // byte

        /// <summary>
        /// Meter's count rate written to YC.
        /// </summary>
        public byte? CountRate => Response.CountRate; //byte

        /// <summary>
        /// Meter's rollover code.
        /// </summary>
        public byte? Rollover => Response.Rollover;

        /// <summary>
        /// Meter's pressure compensation factor.
        /// </summary>
        public uint PressureComp => Response.PressureComp;

        /// <summary>
        /// Debounce rate for tilt switch.  This value is in 1/2 second intervals.
        /// </summary>
        public ushort? TiltDebounce => Response.TiltDebounce;

        /// <summary>
        /// Latency of Encoder-Receiver Interface at time of read.
        /// </summary>
        public byte? EcrLatency => Response.EcrLatency;

        /// <summary>
        /// The sequence number associated with the device sending the response.
        /// </summary>
        public override byte SequenceNumber => Response.CommandSeqNum;
    }
}
