/*
 * Wraps a forty-day daily response packet for a CentronBridge endpoint and turns its interval
 * counts into IntervalReadCentronBridge objects. The intervals run newest first, each a day
 * earlier than the one before. Each interval also gets the running pulse total of the newer
 * intervals, which it uses to work back from the historic reading.
 */
using Galrivan.Mobile.Radio.SRead;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Galrivan.Mobile.Radio.Communication.SRead.Endpoints
{
	public class FortyDailyCentronBridgeResponse : TwoWayResponse, IIntervalResponseCentronBridge, IIntervalResponse, IEnumerable
	{
		FortyDailyResponsePacket Response { get; }

		#region Properties
		public ReadOnlyCollection<IntervalReadCentronBridge> Intervals { get; private set; }

		public bool IsPhase1
		{
			get { return ((EndpointCentronBridgeSubtype)Response.EndpointSubtype).IsPhase1(); }
		}
		#endregion

		#region Overidden Properties
		public uint HistoricReading => Response.HistoricReading;

		public DateTime HistoricReadingDateTime => Response.HistoricReadingDateTime;

		public decimal ActualConsumptionMultiplier => (decimal)Response.MultiplierCode.GetTranslatedMultiplier();

		public decimal ConsumptionMultiplier => (decimal)Response.MultiplierCode.GetTranslatedMultiplier();

		public CBMultiplierCode MultiplierCode => Response.MultiplierCode;

		public RolloverCode RolloverCode => Response.RolloverCode;

		/// <summary>
		/// The raw field is offset by two, so 5 gives interval 3, while 0 or 1 give -1, which
		/// matches no interval index.
		/// </summary>
		public short MostRecentIntervalWithTimeChange => Response.MostRecentIntervalWTimeChange > 1 ? (short)(Response.MostRecentIntervalWTimeChange - 2) : (short)-1;

		public CBEnergyType EnergyType => Response.EnergyUnitCode;

		public ushort PulseConstant => 100;

		public bool IsIntervalDataSigned => true;

		public IntervalType IntervalType => IntervalType.Daily;

		public override byte SequenceNumber => Response.CommandSeqNum;
		#endregion

		/// <summary>
		/// Response must be set before any interval is built, because interval constructors and
		/// PulseCount call back into HistoricReading and IsPhase1. IntervalCountData needs at least
		/// one element.
		/// </summary>
		internal FortyDailyCentronBridgeResponse(SReadPacket packet)
			: base(packet)
		{
			Response = packet as FortyDailyResponsePacket;

			List<IntervalReadCentronBridge> intervals = new List<IntervalReadCentronBridge>();
			DateTime readingTime = Response.HistoricReadingDateTime;
			TimeSpan value = new TimeSpan(1, 0, 0, 0);
			int? sumOfPreviousIntervals = 0;

			intervals.Add(new IntervalReadCentronBridge(this, Response.IntervalCountData[0], sumOfPreviousIntervals, 0, readingTime));
			readingTime = readingTime.Subtract(value);

			for (int i = 1; i < Response.IntervalCountData.Length; i++)
			{
				// Interval i gets the sum of the newer pulse counts: counts 5, 3, 7 give sums 0,
				// 5, 8. A null sum or pulse count makes this null, and that null carries on to
				// every older interval.
				sumOfPreviousIntervals = intervals[i - 1].SumOfPreviousIntervals + intervals[i - 1].PulseCount;
				intervals.Add(new IntervalReadCentronBridge(this, Response.IntervalCountData[i], sumOfPreviousIntervals, i, readingTime));
				readingTime = readingTime.Subtract(value);
			}

			Intervals = new ReadOnlyCollection<IntervalReadCentronBridge>(intervals);
		}

		public IEnumerator GetEnumerator()
		{
			return Intervals.GetEnumerator();
		}
	}
}
