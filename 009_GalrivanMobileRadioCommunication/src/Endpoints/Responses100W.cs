/*
 * Typed views over two-way response packets. Each class keeps the packet given to its constructor,
 * exposes the packet's fields as properties and reports its command sequence number. The hourly
 * response also expands the packet's interval counts into IntervalRead100W entries, one hour apart
 * and counting back from the historic reading time, each with a running total taken from the
 * entries built before it.
 */
using Galrivan.Mobile.Radio.SRead;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Galrivan.Mobile.Radio.Communication.SRead.Endpoints
{
    /// <summary>
    /// Response containing 24 hourly 100W reads, newest first.
    /// </summary>
    public class TwentyFourHourly100WResponse : TwoWayResponse, IIntervalResponse100S
    {
        internal TwentyFourHourly100WResponse(SReadPacket packet)
            : base(packet)
        {
            // The packet is expected to be a TwentyFourHourlyResponsePacket; the lines that follow
            // read it with no null check.
            Response = packet as TwentyFourHourlyResponsePacket;
            List<IntervalRead100W> intervals = new List<IntervalRead100W>();
            DateTime currentInterval = Response.HistoricReadingDateTime;
            TimeSpan hourDecrement = new TimeSpan(1, 0, 0);
            // Starts at zero, because the first and newest entry has no newer intervals.
            int? runningSum = 0;

            // Entry 0 uses the historic reading time itself, so IntervalCountData must hold at
            // least one value.
            intervals.Add(new IntervalRead100W(this, Response.IntervalCountData[0], runningSum, 0, currentInterval, false));
            currentInterval = currentInterval.Subtract(hourDecrement);
            for (int intervalOffset = 1; intervalOffset < Response.IntervalCountData.Length; intervalOffset++)
            {
                // Each interval carries the total of all newer intervals before it.
                runningSum = intervals[intervalOffset - 1].SumOfPreviousIntervals + intervals[intervalOffset - 1].PulseCount.GetValueOrDefault();
                // Worked case: counts 4, 2, 7 give running sums 0, 4, 6 and times T, T-1h, T-2h. A
                // null pulse count adds zero to the sums.
                intervals.Add(new IntervalRead100W(this, Response.IntervalCountData[intervalOffset], runningSum, intervalOffset, currentInterval, false));
                currentInterval = currentInterval.Subtract(hourDecrement);
            }
            Intervals = new ReadOnlyCollection<IntervalRead100W>(intervals);
        }

        private TwentyFourHourlyResponsePacket Response { get; set; }

        public UInt32 HistoricReading => Response.HistoricReading;

        public DateTime HistoricReadingDateTime => Response.HistoricReadingDateTime;

        /// <summary>
        /// Count rate times the pressure compensation factor, divided by 10000. For example, a
        /// translated rate of 2 and a factor of 10000 give 2.
        /// </summary>
        public decimal ActualConsumptionMultiplier => (decimal)(CountRate.GetTranslatedCountRate() * this.PressureCompensation) / 10000m;

        /// <summary>
        /// The same rate without pressure compensation.
        /// </summary>
        public decimal ConsumptionMultiplier => (decimal)CountRate.GetTranslatedCountRate();

        public CountRate CountRate => Response.CountRate;

        public RolloverCode RolloverCode => Response.RolloverCode;

        public uint PressureCompensation => Response.PressureCompensationFactor;

        public ReadOnlyCollection<IntervalRead100W> Intervals { get; private set; }

        public IntervalType IntervalType => IntervalType.Hourly;

        public override byte SequenceNumber => Response.CommandSeqNum;

        public IEnumerator GetEnumerator()
        {
            // Enumerates the intervals in their stored order, newest first.
            return Intervals.GetEnumerator();
        }
    }

    /// <summary>
    /// Response to the EMIMO request of a 100W endpoint: the reading closest to the requested time.
    /// </summary>
    public class Emimo100WResponse : TwoWayResponse
    {
        internal Emimo100WResponse(SReadPacket packet) : base(packet)
        {
            // Expected to be an EmimoResponsePacket; the properties below read it directly.
            Response = packet as EmimoResponsePacket;
        }

        private EmimoResponsePacket Response { get; set; }

        public uint EmimoReading => Response.ClosestGoodReading;

        public DateTime EmimoReadingDateTime => Response.ClosestGoodReadingDateTime;

        public string RequestedReading => Response.RequestedReading;

        public DateTime RequestedReadingDateTime => Response.RequestedReadingDateTime;

        public ushort Tamper => Response.TamperWord;

        public override byte SequenceNumber => Response.CommandSeqNum;
    }

    /// <summary>
    /// Response to a COSEM request of a 500G/500W endpoint.
    /// </summary>
    public class CosemResponse : TwoWayResponse
    {
        public CosemResponse(CosemResponsePacket packet) : base(packet)
        {
            Response = packet;
        }

        private CosemResponsePacket Response { get; set; }

        public CosemObject CosemObject => Response.CosemPayload;

        /// <summary>
        /// A payload of plain data specifications answers a GET request (GET-Request-Normal).
        /// </summary>
        public CosemRequestType RequestType => CosemObject != null && !CosemObject.IsEncrypted && CosemObject.MessageType == MessageType.Data_Specifications
            ? CosemRequestType.GET_Request_Normal
            : CosemRequestType.Unknown;

        /// <summary>
        /// A missing payload reports OtherReason rather than null.
        /// </summary>
        public DataAccessResult DataAccessResult => CosemObject?.DataAccessResult ?? DataAccessResult.OtherReason;

        public override byte SequenceNumber => Response.CommandSeqNum;
    }
}
