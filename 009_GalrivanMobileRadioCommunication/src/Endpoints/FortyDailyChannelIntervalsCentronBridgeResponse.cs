using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Galrivan.Mobile.Radio.Communication.SRead.Interfaces;
using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.Endpoints
{
    /// <summary>
    /// Allows accessing the data from a 40-Daily Channel Intervals response from an endpoint.
    /// </summary>
    public class FortyDailyChannelIntervalsCentronBridgeResponse : TwoWayResponse, IIntervalResponseCentronBridge
    {
        #region Constructors

        /// <summary>
        /// Create a new instance of the <see cref="FortyDailyChannelIntervalsCentronBridgeResponse"/> class.
        /// </summary>
        /// <param name="packet">The <see cref="SReadPacket"/> that contains the response.</param>
        internal FortyDailyChannelIntervalsCentronBridgeResponse(SReadPacket packet)
            : base(packet)
        {
            // Null for any other packet type, which makes the code below throw.
            Response = packet as FortyDailyChannelIntervalsResponsePacket;

            List<IntervalReadCentronBridge> intervals = new List<IntervalReadCentronBridge>();
            // Daily intervals are newest first, starting at the requested reading time and
            // stepping back one day each.
            DateTime currentTime = Response.RequestedReadingDateTime;
            var timeDelta = new TimeSpan(1, 0, 0, 0);

            // Nullable so that a null count makes every later running sum null.
            int? previousSum = 0;
            // The int cast must be kept in step with the packet's interval element type; an empty
            // array throws here.
            intervals.Add(new IntervalReadCentronBridge(this, (int)Response.Intervals[0], previousSum, 0, currentTime));
            currentTime = currentTime.Subtract(timeDelta);

            for (int i = 1; i < Response.Intervals.Length; i++)
            {
                // Running total of all newer days: daily counts 10, 20, 5 give sums 0, 10, 30.
                previousSum = intervals[i - 1].SumOfPreviousIntervals + intervals[i - 1].PulseCount;
                intervals.Add(new IntervalReadCentronBridge(this, (int)Response.Intervals[i], previousSum, i, currentTime));
                currentTime = currentTime.Subtract(timeDelta);
            }

            // Read-only so the intervals stay fixed after construction.
            Intervals = new ReadOnlyCollection<IntervalReadCentronBridge>(intervals);
        }

        #endregion

        #region Private properties

        /// <summary>
        /// The forty daily channel intervals packet
        /// </summary>
        private FortyDailyChannelIntervalsResponsePacket Response { get; set; }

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
            // Pulse constant scaled down by 100, for example 100 gives 1.
            get { return ConsumptionMultiplier / 100m; }
        }

        /// <summary>
        /// The amount to multiply the consumption value by to get kWh.
        /// </summary>
        public decimal ConsumptionMultiplier
        {
            // The multiplier is the pulse constant, with MultiplierCode fixed at X1.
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
            // This response carries no time change information.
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
            // Always daily, to match the one-day step used above.
            get { return IntervalType.Daily; }
        }

        /// <summary>
        /// Get enumerator for interval reads
        /// </summary>
        /// <returns></returns>
        public IEnumerator GetEnumerator()
        {
            return this.Intervals.GetEnumerator();
        }
    }
}
