using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Galrivan.Mobile.Common;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Extensions;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Field.Common.Core;
using Galrivan.Mobile.Field.Common.Core.Logging;
using Galrivan.Mobile.Field.Common.CoreApplication.AppControllers;
using Galrivan.Mobile.Field.Common.CoreApplication.Extensions;
using Galrivan.Mobile.Radio;
using Galrivan.Mobile.Radio.Communication.SRead;
using Galrivan.Mobile.Radio.Communication.SRead.Endpoints;
using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
	/// <summary>
	/// Class for the Model - MeterSession.
	/// </summary>
	public partial class MeterSessionViewModel : ViewModelBase<MeterSession>
	{
		#region Private Methods

		private void ProcessCPMIMORead(MeterSessionAdvancedAMR advAMR, CPCommonResponseBase response,
			DateTime? timeOfRead)
		{
			SetResponseValuesAndStatus(advAMR, response, (int)response.EndpointType, response.CollectionTimeUTC,
				AdvancedAMRCommandIdType.MIMO);
			if (timeOfRead != null)
			{
				// A caller-supplied time is only a default here. It is replaced only when it is
				// not null, after SetResponseValuesAndStatus has set its own time.
				advAMR.ReadingDateTimeUTC = timeOfRead.Value;
			}
			// The readings list can be empty. The first entry is used here, whatever its
			// status, only when SetResponseValuesAndStatus found no good read.
			if (response.Readings.Count > 0 && string.IsNullOrEmpty(advAMR.RawRead))
			{
				advAMR.RawRead = Convert.ToString(response.Readings[0].DcRawRead);
				advAMR.RawSecondaryRead = Convert.ToString(response.Readings[0].AcRawRead);
			}
		}

		private  void SetMIMOResponseStatus(MeterSessionAdvancedAMR advAMR, TwoWayResponse response, string rawRead, 
			AdvancedAMRCommandIdType responseType)
		{
			advAMR.RawRead = rawRead;
			advAMR.CollectionDateTimeOffset = response.CollectionTimeUTC.ToLocalTime();
			advAMR.StatusCode = AdvAMRStatusCode.Success;
			advAMR.CommandStatusCode = PassFailErrorCode.Success;
			advAMR.ResponseCommandType = responseType;
			advAMR.EndpointTypeResponse = (int)response.EndpointType;
		}

		/// <summary>
		/// Processes the MIMO response.
		/// </summary>
		/// <param name="advAMR">The ADV AMR.</param>
		/// <param name="mimoResponse">The MIMO response.</param>
		private void ProcessMIMOResponse(MeterSessionAdvancedAMR advAMR, MimoCentronBridgeResponse mimoResponse)
		{
			String rawRead;
			// uint.MaxValue from the endpoint is stored as the raw read "-1". The interval paths
			// use the same marker.
			if (mimoResponse.MimoReading == uint.MaxValue)
			{
				rawRead = ((int) -1).ToString();
			}
			else
			{
				rawRead = mimoResponse.MimoReading.ToString();
			}
			SetMIMOResponseStatus(advAMR, mimoResponse, rawRead, AdvancedAMRCommandIdType.MIMO);
			advAMR.ReadingDateTimeUTC = mimoResponse.MimoReadingDateTime;

			advAMR.Tamper1 = (int)mimoResponse.Tamper1;
			advAMR.Tamper2 = (int)mimoResponse.Tamper2;
		}

		/// <summary>
		/// Processes the MIMO response.
		/// </summary>
		/// <param name="advAMR">The ADV AMR.</param>
		/// <param name="mimoResponse">The MIMO response.</param>
		private void ProcessMIMOResponse(MeterSessionAdvancedAMR advAMR, ChannelizedEmimoCentronBridgeResponse mimoResponse)
		{
			String rawRead;
			if (mimoResponse.ChannelizedEmimoReading == uint.MaxValue)
			{
				rawRead = ((int) -1).ToString();
			}
			else
			{
				rawRead = mimoResponse.ChannelizedEmimoReading.ToString();
			}
			SetMIMOResponseStatus(advAMR, mimoResponse, rawRead, AdvancedAMRCommandIdType.MIMO);
			advAMR.ReadingDateTimeUTC = mimoResponse.ChannelizedEmimoReadingDateTime;

			advAMR.Tamper1 = (int)mimoResponse.Tamper1;
			advAMR.Tamper2 = (int)mimoResponse.Tamper2;
			advAMR.EnergyType = mimoResponse.EnergyType;
		}
		
		/// <summary>
		/// Processes the MIMO response.
		/// </summary>
		/// <param name="advAMR">The ADV AMR.</param>
		/// <param name="mimoResponse">The MIMO response.</param>
		private void ProcessMIMOResponse(MeterSessionAdvancedAMR advAMR, Mimo100GResponse mimoResponse)
		{
			String rawRead;
			if (mimoResponse.MimoReading == uint.MaxValue)
			{
				rawRead = ((int)-1).ToString();
			}
			else
			{
				rawRead = mimoResponse.MimoReading.ToString();
			}
			SetMIMOResponseStatus(advAMR, mimoResponse, rawRead, AdvancedAMRCommandIdType.MIMO);
			advAMR.ReadingDateTimeUTC = mimoResponse.MimoReadingDateTime;

			advAMR.Tamper1 = (int)mimoResponse.Tamper1;
			advAMR.Tamper2 = (int)mimoResponse.Tamper2;
		}

        /// <summary>
        /// Processes the MIMO response.
        /// </summary>
        /// <param name="advAMR">The ADV AMR.</param>
        /// <param name="emimoResponse">The Emimo Respones</param>
        private void ProcessEMIMOResponse(MeterSessionAdvancedAMR advAMR, Emimo100WResponse emimoResponse)
		{
			String rawRead;
			if (emimoResponse.EmimoReading == uint.MaxValue)
			{
				rawRead = ((int)-1).ToString();
			}
			else
			{
				rawRead = emimoResponse.EmimoReading.ToString();
			}
			SetMIMOResponseStatus(advAMR, emimoResponse, rawRead, AdvancedAMRCommandIdType.ExtendedMIMO);
			// When a reading time was requested and the reply carries a different time, the
			// command is recorded as FailedCRC even though the status was set to success just
			// before.
			if (advAMR.RequestedDateTimeUTC != null && emimoResponse.EmimoReadingDateTime != advAMR.RequestedDateTimeUTC.GetValueOrDefault())
			{
				advAMR.CommandStatusCode = PassFailErrorCode.CRC32_incorrect;
			}
			advAMR.ReadingDateTimeUTC = emimoResponse.EmimoReadingDateTime;
			advAMR.BcdReading = emimoResponse.RequestedReading;

			advAMR.Tamper1 = emimoResponse.Tamper >> 0x08;
			advAMR.Tamper2 = emimoResponse.Tamper & 0xFF;
		}

		private void SetResponseValuesAndStatus(MeterSessionAdvancedAMR advAMR, IIntervalResponse response, int endpointType, 
			DateTime collectionDateTime, AdvancedAMRCommandIdType commandType)
		{
			advAMR.ResponseCommandType = commandType;
			advAMR.EndpointTypeResponse = endpointType;
			advAMR.CollectionDateTimeOffset = collectionDateTime.ToLocalTime();
			if (response.HistoricReading == uint.MaxValue)
			{
				advAMR.RawRead = ((int)-1).ToString();
			}
			else
			{
				advAMR.RawRead = response.HistoricReading.ToString();
			}

			advAMR.ReadingDateTimeUTC = response.HistoricReadingDateTime;
			advAMR.RolloverDials = WalkByController.ConvertRolloverCodeToRolloverDials((int)response.RolloverCode, advAMR.EndpointTypeResponse);
			switch (response)
			{
				case IIntervalResponse100S interval100S:
					advAMR.PressureCompensation = interval100S.PressureCompensation;
					break;
				case IIntervalResponseCentronBridge intervalBridge:
					// Phase 1 bridges get pressure compensation 10000 and all other bridges get 1.
					advAMR.PressureCompensation = intervalBridge.IsPhase1 ? (uint) 10000 : (uint) 1;
					advAMR.EnergyType = intervalBridge.EnergyType;
					break;
			}
			// RolloverDials is computed from the endpoint type set two lines above, so the order
			// of these assignments matters.
			advAMR.MultiplierPulseCount = Convert.ToDouble(response.ConsumptionMultiplier);

			// For our handheld, we are hard-coding these to success
			advAMR.StatusCode = AdvAMRStatusCode.Success;
			advAMR.CommandStatusCode = PassFailErrorCode.Success;

			// Tamper bits
			// These will not be available in Meter State Vector
			advAMR.Tamper1 = (int)Model.Tamper1;
			advAMR.Tamper2 = (int)Model.Tamper2;
		}

		/// <summary>
		/// Sets the response values and status.
		/// </summary>
		/// <param name="advAMR">The advanced amr.</param>
		/// <param name="response">The response.</param>
		/// <param name="endpointType">Type of the endpoint.</param>
		/// <param name="collectionDateTime">The collection date time.</param>
		/// <param name="commandType">Type of the command.</param>
		private void SetResponseValuesAndStatus(MeterSessionAdvancedAMR advAMR, TwoWayResponse response, int endpointType, DateTime collectionDateTime, AdvancedAMRCommandIdType commandType)
		{
			advAMR.ResponseCommandType = commandType;
			advAMR.EndpointTypeResponse = endpointType;
			advAMR.CollectionDateTimeOffset = collectionDateTime.ToLocalTime();

			// For our handheld, we are hard-coding these to success
			advAMR.StatusCode = AdvAMRStatusCode.Success;
			advAMR.CommandStatusCode = PassFailErrorCode.Success;

			// Tamper bits
			// These will not be available in Meter State Vector
			advAMR.Tamper1 = (int)Model.Tamper1;
			advAMR.Tamper2 = (int)Model.Tamper2;
		}

		private void SetResponseValuesAndStatus(MeterSessionAdvancedAMR advAMR, CPCommonResponseBase response, int endpointType, 
			DateTime collectionDateTime, AdvancedAMRCommandIdType commandType)
		{
			advAMR.ResponseCommandType = commandType;
			advAMR.EndpointTypeResponse = endpointType;
			advAMR.CollectionDateTimeOffset = collectionDateTime.ToLocalTime();

			// For our handheld, we are hard-coding these to success
			advAMR.StatusCode = AdvAMRStatusCode.Success;
			advAMR.CommandStatusCode = PassFailErrorCode.Success;

			// Tamper bits
			// These will not be available in Meter State Vector
			advAMR.Tamper1 = (int)Model.Tamper1;
			advAMR.Tamper2 = (int)Model.Tamper2;

			//The connect point responses are an array of readings. We need to determine
			//if we have a single good reading and do this
			int goodDcValue = -1;
			// These are cleared first so a reply with no good reading never leaves behind values
			// from an earlier reply.
			advAMR.RawRead = string.Empty;
			advAMR.RawSecondaryRead = string.Empty;
			advAMR.ReadingDateTimeUTC = null;

			//The CP responses are arrays of values, loop once to find the first good dc read
			for (int i = 0; i < response.Readings.Count; i++)
			{
				// Any reading that has a good DC reading is like a basic AMR response
				if (response.Readings[i].DcStatus == IntervalStatus.Success)
				{
					goodDcValue = i;
					break;
				}
			}

			//We have good value available
			if (goodDcValue >= 0)
			{
				advAMR.RawRead = Convert.ToString(response.Readings[goodDcValue].DcRawRead);
				advAMR.RawSecondaryRead = Convert.ToString(response.Readings[goodDcValue].AcRawRead);
				advAMR.ReadingDateTimeUTC = response.Readings[goodDcValue].ReadingDateTime;
			}
		}

		private void AddLeakSensorRecord(MeterSessionAdvancedAMR advAMR, LeakSensorOutput lso, LeakSensorReading reading, int index)
		{
			LeakSensorOutputReading lsor = new LeakSensorOutputReading();

			// This links the row to the route, session and advanced AMR record before it is added
			// to the shared list.
			SetRouteRecordIndexes(lsor, advAMR);
			lsor.LeakSensorOutputId = lso.Id;
			lsor.Reading = (long)reading.Reading;
			lsor.ReadingInfo = (long)reading.InformationBytes;
			lsor.ReadingIndex = index;
			LeakSensorOutputReadings.Add(lsor);
		}

		private bool Add100TCPIntervalRead(MeterSessionAdvancedAMR advAMR, VoltageReading100TCP intervalRead, DateTime intervalReadDateTimeUTC)
		{
			// Intervals with no DC read are dropped. The return value tells the caller whether a
			// row was added.
			if (intervalRead.DcStatus != IntervalStatus.ReadingNotCollected)
			{
				AdvancedAMRRead airead = new AdvancedAMRRead();

				SetRouteRecordIndexes(airead, advAMR);
				//Metrix needs a DateTime with the Kind of UTC to represent a valid time of day
				//for Individual Launch Pad. As we are passing back a DateTime with kind
				//unspecified, just set the Kind to UTC. This has no effect on MC as 
				//it is not checking the kind of the DateTime.
				intervalReadDateTimeUTC = new DateTime(intervalReadDateTimeUTC.Ticks, DateTimeKind.Utc);
				// The offset is local minus UTC for this instant. The DateTimeOffset then holds
				// local ticks with that offset, which is the same instant as the UTC input.
				airead.IntervalReadDateTime = new DateTimeOffset(intervalReadDateTimeUTC.ToLocalTime().Ticks, intervalReadDateTimeUTC.ToLocalTime() - intervalReadDateTimeUTC);
				airead.IntervalStatus = (int)intervalRead.DcStatus;
				airead.SecondaryIntervalStatus = (int)intervalRead.AcStatus;
				airead.RawRead = Convert.ToString(intervalRead.DcRawRead);
				airead.SecondaryRawRead = Convert.ToString(intervalRead.AcRawRead);
				airead.ReadFormatted = CPFormattedDCRead(intervalRead.DcReading, true);
				airead.SecondaryReadFormatted = CPFormattedAcRead(intervalRead.AcReading);
				airead.MeterSessionAdvAMRId = advAMR.Id;
				AdvancedAMRReads.Add(airead);
				return true;
			}
			return false;
		}

		private bool AddIntervalRead<T>(MeterSessionAdvancedAMR advAMR, EndpointType endpointType, T intervalRead, DateTime requestOriginalDateTimeUTC) where T : IntervalRead
		{
			bool addInterval = false;
			// Only Data_Before_Error intervals are skipped. Every other status, bad ones included,
			// gets a row so the sequence has no gaps.
			if (intervalRead.IntervalStatus != IntervalStatus.Data_Before_Error)
			{
				AdvancedAMRRead airead = new AdvancedAMRRead();

				SetRouteRecordIndexes(airead, advAMR);
				airead.IntervalStatus = (int)intervalRead.IntervalStatus;
				//Metrix needs a DateTime with the Kind of UTC to represent a valid time of day
				//for Individual Launch Pad. As we are passing back a DateTime with kind
				//unspecified, just set the Kind to UTC. This has no effect on MC as 
				//it is not checking the kind of the DateTime.
				requestOriginalDateTimeUTC = new DateTime(requestOriginalDateTimeUTC.Ticks, DateTimeKind.Utc);
				// This builds the same UTC-equivalent local DateTimeOffset as
				// Add100TCPIntervalRead.
				airead.IntervalReadDateTime = new DateTimeOffset(requestOriginalDateTimeUTC.ToLocalTime().Ticks, requestOriginalDateTimeUTC.ToLocalTime() - requestOriginalDateTimeUTC);
				// Some IntervalRead types throw NotSupportedException for this property. For those
				// the value is stored as false and a warning is logged instead of failing the
				// whole read.
				try
				{
					airead.TimeChangedDuringInterval = intervalRead.TimeChangedDuringInterval;
				}
				catch (NotSupportedException nex)
				{
					airead.TimeChangedDuringInterval = false;
					Logger.Default.Warn("Time change during interval not supported.", nex);
				}
				airead.IntervalConsumption = intervalRead.PulseCount;
				airead.CalculatedIntervalUsage = intervalRead.Consumption;
				airead.RawRead = intervalRead.RawRead.ToString();

				// A bad status or a missing raw value stores empty strings. The status is still
				// kept for the start-read walk.
				if (intervalRead.IntervalStatus.IsBadInterval() || !intervalRead.RawRead.HasValue)
				{
					airead.RawRead = string.Empty;
					airead.ReadFormatted = string.Empty;

				}
				else
				{
					airead.ReadFormatted = WalkByController.ConvertIntervalRead(Model, endpointType,
						advAMR, intervalRead.RawRead.ToString());
				}
				airead.MeterSessionAdvAMRId = advAMR.Id;
				AdvancedAMRReads.Add(airead);
				addInterval = true;
			}
			return addInterval;
		}

		/// <summary>
		/// sets the formatted interval start read from reads gathered by AMR
		/// </summary>
		/// <param name="msAMR">The ADV AMR.</param>
		/// <param name="endpointType"> the endpoint type (needed for converting to final read)</param>
		/// <param name="actualConsumptionMultiplier">consumption multiplier used for calculations</param>
		/// <param name="intervalType"> interval type used for calculating starting time</param>
		private void SetFormattedIntervalStartReadFromAMR(MeterSessionAdvancedAMR msAMR, EndpointType endpointType, decimal actualConsumptionMultiplier, IntervalType intervalType)
		{
			#region Preproccess intervals, change bad interval statuses whenever it is valid to do so
			// Walks the reads from the last index down to 0. A good read that has only good reads
			// after it becomes the reference. A run of good reads broken by a changed-time or
			// changed-consumption read is marked MeterRolloverGain or MeterRolloverLoss, or
			// CalculatedInterval when the run before it was good. Any other bad status resets the
			// run.
			bool nextIsGood = true;
			bool nextIsBad = false;
			int lastGoodIndex = -1;
			int referenceIndex = -1;
			for (int i = AdvancedAMRReads.Count - 1; i >= 0; i--)
			{
				if (AdvancedAMRReads[i].IntervalStatus == (int)IntervalStatus.Success)
				{
					if (nextIsBad)
					{
						// lastGoodIndex is the good read found just after the changed read(s) in
						// list order. It is relabelled CalculatedInterval while the walk is still
						// in the good tail, otherwise MeterRolloverLoss.
						AdvancedAMRReads[lastGoodIndex].IntervalStatus = nextIsGood ? (int)IntervalStatus.CalculatedInterval : (int)IntervalStatus.MeterRolloverLoss;
						nextIsBad = false;
					}
					lastGoodIndex = i;
					if (nextIsGood)
					{
						referenceIndex = i;
					}
					else
					{
						// This is a good read that sits before a bad read in list order. Its raw
						// and formatted reads are cleared so that nothing later takes it as a
						// usable value.
						AdvancedAMRReads[i].IntervalStatus = (int)IntervalStatus.MeterRolloverGain;
						AdvancedAMRReads[i].RawRead = string.Empty;
						AdvancedAMRReads[i].ReadFormatted = string.Empty;
					}
				}
				else if (AdvancedAMRReads[i].IntervalStatus == (int)IntervalStatus.GoodInterval_TimeChanged || 
					AdvancedAMRReads[i].IntervalStatus == (int)IntervalStatus.GoodInterval_ConsumptionChanged 
					|| AdvancedAMRReads[i].IntervalStatus == (int)IntervalStatus.GoodInterval_ConsumptionTimeChanged)
				{
					//the data is still good so the new read could be calculated using the previous read
					if(lastGoodIndex != -1)
					{
						nextIsBad = true;
						continue;
					}
					// A changed read with no good read after it breaks the run the same way a bad
					// status does.
					nextIsGood = false;
					nextIsBad = false;
					lastGoodIndex = -1;
				}
				else
				{
					nextIsGood = false;
					nextIsBad = false;
					lastGoodIndex = -1;
				}
			}
			#endregion

			// The reference was relabelled CalculatedInterval during the walk, so its own stored
			// values are used as the start read without the consumption calculation below.
			if (referenceIndex >= 0 && AdvancedAMRReads[referenceIndex].IntervalStatus == (int)IntervalStatus.CalculatedInterval)
			{
				msAMR.FormattedIntervalStartRead = AdvancedAMRReads[referenceIndex].ReadFormatted;
				msAMR.RawIntervalStartRead = AdvancedAMRReads[referenceIndex].RawRead;
				msAMR.StartingDateTimeUTC = AdvancedAMRReads[referenceIndex].IntervalReadDateTime?.DateTime;
			}
			else if (referenceIndex >= 0)
			{
				#region calculate interval rate reads
				//a good read to reference and calculate from is available 
				long currentRead = (long)(AdvancedAMRReads.GetRange(referenceIndex, AdvancedAMRReads.Count - referenceIndex).Sum(f => f.IntervalConsumption) * actualConsumptionMultiplier);
				// Convert.ToInt64 throws on a RawRead that is not numeric. Convert.ToInt64 of "-1"
				// gives -1, which sends every positive currentRead into the first branch.
				long storedMeterSessionStart = Convert.ToInt64(msAMR.RawRead);
				// The dial capacity comes from RolloverDials. For example, 6 dials gives
				// 1,000,000. The int cast overflows above 9 dials.
				int dialCapacity = (int)Math.Pow(10, msAMR.RolloverDials);

				long calculatedRead = 0;
				if (currentRead > storedMeterSessionStart)
				{
					//we have not wrapped since the interval found
					calculatedRead = currentRead - storedMeterSessionStart;
					// Example: currentRead 120, session start 100 and capacity 1,000,000 give
					// 1,000,000 - (20 % 1,000,000) = 999,980.
					calculatedRead = dialCapacity - (calculatedRead % dialCapacity);
				}
				else
				{
					//we have wrapped since the interval and meter session start found
					calculatedRead = storedMeterSessionStart - currentRead;
				}

				string newStartRead = calculatedRead.ToString();
				msAMR.FormattedIntervalStartRead = WalkByController.ConvertIntervalRead(Model, endpointType, msAMR, newStartRead);
				msAMR.RawIntervalStartRead = newStartRead;

				//set the starting time, calculated by subtracting the interval rate
				TimeSpan r = new TimeSpan(0, 0, 0);
				// Interval types not listed here leave r at zero, so the starting time is the
				// reference read's own time.
				switch (intervalType)
				{
					case IntervalType.Hourly:
						r = new TimeSpan(1, 0, 0);
						break;
					case IntervalType.Daily:
						r = new TimeSpan(1, 0, 0, 0);
						break;
					case IntervalType.FifteenMinute:
						r = new TimeSpan(0, 15, 0);
						break;
				}
				// The result is null when the reference read has no IntervalReadDateTime.
				msAMR.StartingDateTimeUTC = AdvancedAMRReads[referenceIndex].IntervalReadDateTime?.Subtract(r).LocalDateTime;

				#endregion
			}
			else
			{
				//no good reads available
				msAMR.FormattedIntervalStartRead = string.Empty;
				msAMR.RawIntervalStartRead = string.Empty;
				msAMR.StartingDateTimeUTC = null;
			}
		}

		private void SetRouteRecordIndexes(IRouteTableExtended routeRecord, MeterSessionAdvancedAMR advAMR)
		{
			routeRecord.RouteId = advAMR.RouteId;
			routeRecord.MeterSessionAdvAMRId = advAMR.Id;
			routeRecord.MeterSessionId = advAMR.MeterSessionId;
		}

		/// <summary>
		/// Processes the interval response.
		/// </summary>
		/// <param name="advAMR">The ADV AMR.</param>
		/// <param name="twentyFourHourlyResponse">The hourly interval response.</param>
		private void Process24HourlyIntervalsResponse(MeterSessionAdvancedAMR advAMR, TwentyFourHourly100GResponse twentyFourHourlyResponse)
		{
			// The cast picks the IIntervalResponse overload, so the historic reading, rollover and
			// multiplier get set.
			SetResponseValuesAndStatus(advAMR, (IIntervalResponse)twentyFourHourlyResponse, (int)twentyFourHourlyResponse.EndpointType, twentyFourHourlyResponse.CollectionTimeUTC, AdvancedAMRCommandIdType.TwentyFourHour);
			// The reads list is shared state. It is cleared so that the start-read walk only sees
			// this reply's intervals.
			AdvancedAMRReads.Clear();

			// This adds intervals in reverse of the response order. The start-read walk then
			// treats the last list entry as the reading nearest the historic read.
			for (int i = twentyFourHourlyResponse.Intervals.Count - 1; i >= 0; i--)
			{
				// Add the advanced AMR reads.
				var intervalRead = twentyFourHourlyResponse.Intervals[i];
				AddIntervalRead(advAMR,
					(EndpointType)twentyFourHourlyResponse.EndpointBaseType, intervalRead,
					intervalRead.ReadDateTime);
			}

			// When no interval produced a row, the raw read becomes "-1".
			// SetFormattedIntervalStartReadFromAMR then finds no reference and clears the start
			// values.
			if (!AdvancedAMRReads.Any())
			{
				advAMR.RawRead = ((int)-1).ToString();
			}

			SetFormattedIntervalStartReadFromAMR(advAMR, (EndpointType)twentyFourHourlyResponse.EndpointBaseType,
				twentyFourHourlyResponse.ActualConsumptionMultiplier, twentyFourHourlyResponse.IntervalType);
		}

		/// <summary>
		/// Processes the interval response.
		/// </summary>
		/// <param name="advAMR">The ADV AMR.</param>
		/// <param name="twentyFourHourlyResponse">The hourly interval response.</param>
		private void Process24HourlyIntervalsResponse(MeterSessionAdvancedAMR advAMR, TwentyFourHourly100WResponse twentyFourHourlyResponse)
		{
			// The cast picks the IIntervalResponse overload, which is the same as for the 100G
			// response.
			SetResponseValuesAndStatus(advAMR, (IIntervalResponse)twentyFourHourlyResponse, (int)twentyFourHourlyResponse.EndpointType, twentyFourHourlyResponse.CollectionTimeUTC, AdvancedAMRCommandIdType.TwentyFourHour);
			AdvancedAMRReads.Clear();

			for (int i = twentyFourHourlyResponse.Intervals.Count - 1; i >= 0; i--)
			{
				// Add the advanced AMR reads.
				var intervalRead = twentyFourHourlyResponse.Intervals[i];
				AddIntervalRead(advAMR,
					(EndpointType)twentyFourHourlyResponse.EndpointBaseType, intervalRead,
					intervalRead.ReadDateTime);
			}

			if (!AdvancedAMRReads.Any())
			{
				advAMR.RawRead = ((int)-1).ToString();
			}

			SetFormattedIntervalStartReadFromAMR(advAMR, (EndpointType)twentyFourHourlyResponse.EndpointBaseType,
				twentyFourHourlyResponse.ActualConsumptionMultiplier, twentyFourHourlyResponse.IntervalType);
		}

		/// <summary>
		/// Processes the interval response.
		/// </summary>
		/// <param name="advAMR">The ADV AMR.</param>
		/// <param name="twentyFourHourlyResponse">The hourly interval response.</param>
		private void Process24HourlyIntervalsResponse(MeterSessionAdvancedAMR advAMR, TwentyFourHourlyCentronBridgeResponse twentyFourHourlyResponse)
		{
			// The cast picks the IIntervalResponse overload. For a bridge this also sets pressure
			// compensation and energy type.
			SetResponseValuesAndStatus(advAMR, (IIntervalResponse)twentyFourHourlyResponse, (int)twentyFourHourlyResponse.EndpointType, twentyFourHourlyResponse.CollectionTimeUTC, AdvancedAMRCommandIdType.TwentyFourHour);
			AdvancedAMRReads.Clear();

			for (int i = twentyFourHourlyResponse.Intervals.Count - 1; i >= 0; i--)
			{
				// Add the advanced AMR reads.
				var intervalRead = twentyFourHourlyResponse.Intervals[i];
				AddIntervalRead(advAMR,
					(EndpointType)twentyFourHourlyResponse.EndpointBaseType, intervalRead,
					intervalRead.ReadDateTime);
			}

			if (!AdvancedAMRReads.Any())
			{
				advAMR.RawRead = ((int)-1).ToString();
			}

			SetFormattedIntervalStartReadFromAMR(advAMR, (EndpointType)twentyFourHourlyResponse.EndpointBaseType,
				twentyFourHourlyResponse.ActualConsumptionMultiplier, twentyFourHourlyResponse.IntervalType);
		}
		#endregion Private Methods
	}
}
