using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Galrivan.Mobile.Radio.Communication.SRead.Interfaces;
using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.Endpoints
{
    /// <summary>
    /// Table Read and Most Recent Table Read intervals response
    /// </summary>
    public class TableReadCentronBridgeResponse : TwoWayResponse, IIntervalResponseCentronBridge
    {
        #region Constructors

        /// <summary>
        /// Create a new instance of the <see cref="TableReadCentronBridgeResponse"/> class.
        /// </summary>
        /// <param name="packet">The <see cref="SReadPacket"/> that contains the response.</param>
        internal TableReadCentronBridgeResponse(SReadPacket packet)
            : base(packet)
        {
            // The cast yields null if the packet is not a TableReadResponsePacket, and the next
            // lines then throw NullReferenceException.
            Response = packet as TableReadResponsePacket;

            List<IntervalReadCentronBridge> intervals = new List<IntervalReadCentronBridge>();
            // Intervals run newest first: index 0 is stamped with the top-of-hour reading time and
            // each later index steps one hour further back.
            DateTime currentTime = Response.TopOfHourReadingDateTime;
            // Despite its name this span is one hour, matching the hourly interval type reported
            // below.
            TimeSpan timeInTwentyFourHours = new TimeSpan(1, 0, 0);
            // Nullable so that a null pulse count on any interval makes every later running sum
            // null, since int? addition yields null.
            int? previousSum = 0;
            // The first interval needs no lookback, so it is added outside the loop with a running
            // sum of zero.
            intervals.Add(new IntervalReadCentronBridge(this, Response.IntervalCountData[0], previousSum, 0, currentTime));
            currentTime = currentTime.Subtract(timeInTwentyFourHours);

            for (int i = 1; i < Response.IntervalCountData.Length; i++)
            {
                // Running sum of all newer intervals: with counts 5, 3, 7 the sums are 0, 5, 8.
                previousSum = intervals[i - 1].SumOfPreviousIntervals + intervals[i - 1].PulseCount;
                intervals.Add(new IntervalReadCentronBridge(this, Response.IntervalCountData[i], previousSum, i, currentTime));
                currentTime = currentTime.Subtract(timeInTwentyFourHours);
            }

            // Wrapped read-only so callers cannot change the list after construction.
            Intervals = new ReadOnlyCollection<IntervalReadCentronBridge>(intervals);
        }

        #endregion

        #region Private properties

        /// <summary>
        /// The table read response packet
        /// </summary>
        private TableReadResponsePacket Response { get; set; }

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
            get
            {
                return Response.TopOfHourReading;
            }
        }

        /// <summary>
        /// The <see cref="DateTime"/> when the initial consumption was recorded.
        /// </summary>
        public DateTime HistoricReadingDateTime
        {
            get
            {
                return Response.TopOfHourReadingDateTime;
            }
        }

        /// <summary>
        /// The actual amount to multiply the consumption value by.
        /// </summary>
        public decimal ActualConsumptionMultiplier
        {
            get
            {
                // Same value as ConsumptionMultiplier; both come only from the multiplier code in
                // this response.
                return (decimal)MultiplierCode.GetTranslatedMultiplier();
            }
        }

        /// <summary>
        /// The amount to multiply the consumption value by to get kWh.
        /// </summary>
        public decimal ConsumptionMultiplier
        {
            get
            {
                return (decimal)MultiplierCode.GetTranslatedMultiplier();
            }
        }

        /// <summary>
        /// Multiplier Code
        /// </summary>
        public CBMultiplierCode MultiplierCode { get { return Response.MultiplierCode; } }

        /// <summary>
        /// The rollover code used by the endpoint.
        /// </summary>
        public RolloverCode RolloverCode
        {
            get
            {
                return Response.RolloverCode;
            }
        }

        /// <summary>
        /// If time change occurred, provides the time change
        /// </summary>
        public short MostRecentIntervalWithTimeChange
        {
            get
            {
                // Raw values 0 and 1 mean no time change; higher values are offset by two, so a
                // raw 5 gives interval index 3.
                if (Response.MostRecentIntervalWTimeChange > 1)
                {
                    return (short)(Response.MostRecentIntervalWTimeChange - 2);
                }
                else
                {
                    return -1;
                }
            }
        }


        /// <summary>
        /// The type of units that are used for measuring energy in this meter.
        /// </summary>
        public CBEnergyType EnergyType
        {
            get
            {
                return Response.EnergyUnitCode;
            }
        }

        /// <summary>
        /// The number of flashes of the building guage light that represents 1 kWh.
        /// </summary>
        public ushort PulseConstant
        {
            get
            {
                // Fixed for this response rather than read from the packet.
                return 100; //CB2 pulse constant is always 100
            }
        }

        /// <summary>
        /// Is this endpoint using signed interval consumption records?
        /// </summary>
        public bool IsIntervalDataSigned
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The <see cref="IntervalRead"/> objects that were retrieved from the endpoint.
        /// </summary>
        public ReadOnlyCollection<IntervalReadCentronBridge> Intervals { get; private set; }

        /// <summary>
        /// The <see cref="IntervalType"/> that this response is for.
        /// </summary>
        public IntervalType IntervalType
        {
            get
            {
                // Always hourly, consistent with the one-hour step used when stamping intervals.
                return IntervalType.Hourly;
            }
        }

        /// <summary>
        /// Gets the sequence number of the response.
        /// </summary>
        public override byte SequenceNumber
        {
            get { return this.Response.CommandSeqNum; }
        }

        /// <summary>
        /// Get enumerator for interval reads
        /// </summary>
        /// <returns></returns>
        public IEnumerator GetEnumerator()
        {
            // Non-generic enumerator; items must be cast to IntervalReadCentronBridge.
            return this.Intervals.GetEnumerator();
        }
    }
}
