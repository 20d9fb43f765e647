using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Galrivan.Mobile.Radio.Communication.SRead.Interfaces;
using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.Endpoints
{
    /// <summary>
    /// Allows accessing the data from a 24-Hourly Channel Intervals response from an endpoint.
    /// </summary>
    public class TwentyFourHourlyChannelIntervalsCentronBridgeResponse : TwoWayResponse, IIntervalResponseCentronBridge
    {
        #region Constructors

        /// <summary>
        /// Create a new instance of the <see cref="TwentyFourHourlyChannelIntervalsCentronBridgeResponse"/> class.
        /// </summary>
        /// <param name="packet">The <see cref="SReadPacket"/> that contains the response.</param>
        internal TwentyFourHourlyChannelIntervalsCentronBridgeResponse(SReadPacket packet)
            : base(packet)
        {
            // The cast gives null for another packet type, and the interval build below then
            // throws.
            Response = packet as TwentyFourHourlyChannelIntervalsResponsePacket;

            List<IntervalReadCentronBridge> intervals = new List<IntervalReadCentronBridge>();
            // Intervals are newest first, starting at the requested reading time and stepping back
            // one interval each.
            DateTime currentTime = Response.RequestedReadingDateTime;
            
            // Any length other than 15 minutes is treated as one hour.
            var timeDelta = Response.IntervalLength == IntervalType.FifteenMinute
                                ? new TimeSpan(0, 0, 15, 0)
                                : new TimeSpan(0, 1, 0, 0);

            // Nullable so a null count carries forward as null into all later running sums.
            int? previousSum = 0;
            // Index 0 is added outside the loop because it has no previous interval; an empty
            // interval array throws here.
            intervals.Add(new IntervalReadCentronBridge(this, Response.Intervals[0], previousSum, 0, currentTime));
            currentTime = currentTime.Subtract(timeDelta);

            for (int i = 1; i < Response.Intervals.Length; i++)
            {
                // Each sum covers every newer interval: counts 2, 4, 1 give sums 0, 2, 6.
                previousSum = intervals[i - 1].SumOfPreviousIntervals + intervals[i - 1].PulseCount;
                intervals.Add(new IntervalReadCentronBridge(this, Response.Intervals[i], previousSum, i, currentTime));
                currentTime = currentTime.Subtract(timeDelta);
            }

            Intervals = new ReadOnlyCollection<IntervalReadCentronBridge>(intervals);
        }
        #endregion

        #region Private properties

        /// <summary>
        /// The 24 Hourly packet
        /// </summary>
        private TwentyFourHourlyChannelIntervalsResponsePacket Response { get; set; }

        #endregion

        /// <summary>
        /// IsPhase1
        /// </summary>
        public bool IsPhase1
        {
            get
            {
                return ((EndpointCentronBridgeSubtype)this.Response.EndpointSubtype).IsPhase1();
            }
        }
        /// <summary>
        /// The initial consumption value from the endpoint.
        /// </summary>
        public uint HistoricReading
        {
            get { return Response.EndConsumption; }
        }

        /// <summary>
        /// The <see cref="DateTime"/> when the initial consumption was recorded.
        /// </summary>
        public DateTime HistoricReadingDateTime
        {
            get { return Response.RequestedReadingDateTime; }
        }

        /// <summary>
        /// The consumption multiplier divided by 100.
        /// </summary>
        public decimal ActualConsumptionMultiplier
        {
            // With a pulse constant of 100 this gives 1.
            get { return ConsumptionMultiplier / 100m; }
        }

        /// <summary>
        /// The amount to multiply the consumption value by to get kWh.
        /// </summary>
        public decimal ConsumptionMultiplier
        {
            // The pulse constant is returned as the multiplier, so MultiplierCode stays X1.
            get { return PulseConstant; }
        }

        /// <summary>
        /// Multiplier Code
        /// </summary>
        public CBMultiplierCode MultiplierCode { get { return CBMultiplierCode.One; } }

        /// <summary>
        /// The rollover code used by the endpoint.
        /// </summary>
        public RolloverCode RolloverCode
        {
            get { return Response.RolloverCode; }
        }

        /// <summary>
        /// The type of units that are used for measuring energy in this meter.
        /// </summary>
        public CBEnergyType EnergyType
        {
            get { return Response.EnergyUnitCode; }
        }

        /// <summary>
        /// The number of flashes of the building guage light that represents 1 kWh.
        /// </summary>
        public ushort PulseConstant
        {
            get { return Response.PulseConstant; }
        }

        /// <summary>
        /// If time change occurred, provides the time change
        /// </summary>
        public short MostRecentIntervalWithTimeChange
        {
            // Time changes are not reported by this response, so -1 is always returned.
            get { return -1; }
        }

        /// <summary>
        /// Is this endpoint using signed interval consumption records?
        /// </summary>
        public bool IsIntervalDataSigned
        {
            get { return Response.IsIntervalDataSigned; }
        }

        /// <summary>
        /// The channel that this response was received from.
        /// </summary>
        public byte Channel
        {
            get { return Response.Channel; }
        }

        /// <summary>
        /// The sequence number of the response.
        /// </summary>
        public override byte SequenceNumber
        {
            get { return Response.CommandSeqNum; }
        }


        /// <summary>
        /// The <see cref="IntervalRead"/> objects that were retrieved from the endpoint.
        /// </summary>
        public ReadOnlyCollection<IntervalReadCentronBridge> Intervals { get; private set; }

        /// <summary>
        /// The interval size for this response.
        /// </summary>
        public IntervalType IntervalType
        {
            get
            {
                // Follows the packet's IntervalLength, as the interval timestamps do: only the
                // 15-minute length means 15-minute; every other value means hourly.
                if (Response.IntervalLength != IntervalType.FifteenMinute)
                {
                    return IntervalType.Hourly;
                }

                return IntervalType.FifteenMinute;
            }
        }

        /// <summary>
        /// Get enumerator for interval reads
        /// </summary>
        /// <returns></returns>
        public IEnumerator GetEnumerator()
        {
            // Non-generic enumerator over Intervals.
            return this.Intervals.GetEnumerator();
        }

    }
}
