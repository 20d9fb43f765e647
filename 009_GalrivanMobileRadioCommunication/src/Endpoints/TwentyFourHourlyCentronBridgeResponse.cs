/*
 * Wraps a twenty-four-hour response packet for a CentronBridge endpoint and turns its interval
 * counts into IntervalReadCentronBridge objects, newest first and an hour apart. Each interval
 * receives the running pulse total of the newer intervals, from which it works back to the
 * register value at that hour.
 */
using Galrivan.Mobile.Radio.SRead;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Galrivan.Mobile.Radio.Communication.SRead.Endpoints
{
	public class TwentyFourHourlyCentronBridgeResponse : TwoWayResponse, IIntervalResponseCentronBridge, IIntervalResponse, IEnumerable
	{
		TwentyFourHourlyResponsePacket Response { get; }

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
		/// This offset is one, against two in the daily response, so 3 gives interval 2 and 0 gives
		/// -1, which matches no index.
		/// </summary>
		public short MostRecentIntervalWithTimeChange => Response.MostRecentIntervalWTimeChange > 0 ? (short)(Response.MostRecentIntervalWTimeChange - 1) : (short)-1;

		public CBEnergyType EnergyType => Response.EnergyUnitCode;

		public ushort PulseConstant => 100;

		public bool IsIntervalDataSigned => true;

		public IntervalType IntervalType => IntervalType.Hourly;

		public override byte SequenceNumber => Response.CommandSeqNum;
		#endregion

		/// <summary>
		/// Response is assigned before any interval is built because interval constructors and
		/// PulseCount call back into HistoricReading and IsPhase1. IntervalCountData needs at least
		/// one element.
		/// </summary>
		internal TwentyFourHourlyCentronBridgeResponse(SReadPacket packet)
			: base(packet)
		{
			Response = packet as TwentyFourHourlyResponsePacket;

			List<IntervalReadCentronBridge> intervals = new List<IntervalReadCentronBridge>();
			DateTime readingTime = Response.HistoricReadingDateTime;
			TimeSpan value = new TimeSpan(1, 0, 0);
			int? sumOfPreviousIntervals = 0;

			intervals.Add(new IntervalReadCentronBridge(this, Response.IntervalCountData[0], sumOfPreviousIntervals, 0, readingTime));
			readingTime = readingTime.Subtract(value);

			for (int i = 1; i < Response.IntervalCountData.Length; i++)
			{
				// A null sum or pulse count in a newer interval makes the sum null for every older
				// interval.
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
