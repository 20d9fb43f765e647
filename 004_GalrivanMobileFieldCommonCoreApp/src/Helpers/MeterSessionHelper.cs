/*
 * Turns radio responses from advanced AMR commands into the result records a MeterSession keeps,
 * with one handler per response type: table-read intervals, 100W event logs, leak sensor data in
 * several forms, demand resets, and CB2 energy and demand data. Several handlers first pass the
 * response to SetResponseValuesAndStatus to fill the MeterSessionAdvancedAMR. Each then builds a
 * new record, passes it with advAMR to SetRouteRecordIndexes, and appends it to one of the
 * session's collections. The shared state is the MeterSession passed in, whose collections grow
 * with each call. Many times are passed through ToLocalTime before they are stored, though some
 * are copied as they come.
 */
using GalaSoft.MvvmLight.Messaging;
using Galrivan.Mobile.Common;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Comms;
using Galrivan.Mobile.Field.Common.CoreApplication.Factories;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Radio;
using Galrivan.Mobile.Radio.Communication;
using Galrivan.Mobile.Radio.Communication.SRead.Endpoints;
using Galrivan.Mobile.Radio.SRead;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    /// <summary>
    /// Meter Session Helper for operations specific to Meter Sessions in the Common App
    /// </summary>
    public partial class MeterSessionHelper : IMeterSessionHelper
    {
        /// <summary>
        /// Fills advAMR from a Centron Bridge interval table read, then rebuilds the session's
        /// advanced AMR read list from the response's intervals. The order matters: the status call
        /// comes first, then the list is cleared and the intervals are added. Only after that is
        /// the empty case checked and the formatted start read set.
        /// </summary>
        private void ProcessTableReadIntervalsResponse(MeterSessionAdvancedAMR advAMR,
            TableReadChannelIntervalsCentronBridgeResponse tableReadCB2Response,
            MeterSession ms)
        {
            // Set the advanced amr record read values from the communication response
            SetResponseValuesAndStatus(advAMR, tableReadCB2Response,
                (int)(tableReadCB2Response).EndpointType,
                tableReadCB2Response.CollectionTimeUTC,
                AdvancedAMRCommandIdType.TableRead, ms);

            // Clearing here, after SetResponseValuesAndStatus, discards whatever the collection
            // held before, so the Any() check below sees only entries added after this point.
            ms.AdvancedAMRReads.Clear();

            // Save each of the interval reads to the advanced AMR read history
            // Note:  The intervals are returned in reverse order, save them starting with the most recent   
            for (int i = tableReadCB2Response.Intervals.Count - 1; i >= 0; i--)
            {
                // The loop walks backwards: with three intervals it visits indexes 2, 1 and 0, so
                // the most recent interval is saved first. Each interval's own ReadDateTime is
                // passed along as its time.
                var ir = tableReadCB2Response.Intervals[i];
                AddIntervalRead<IntervalReadCentronBridge>(advAMR, tableReadCB2Response.EndpointBaseType,
                    ir, ir.ReadDateTime, ms);
            }

            // if after writing each of the interval reads there are none
            // the write a negative interval_count to help the MIDDLEWARE clean up
            // AMRRequestForCellular in case the read failed before it failed completelty
            if (!ms.AdvancedAMRReads.Any())
            {
                // With an empty Intervals list the loop never runs and the collection stays empty
                // after the Clear, so RawRead becomes the string "-1" instead of a read value.
                advAMR.RawRead = (-1).ToString();
            }

            // This is required since the AMR currently does not have a calculator
            SetFormattedIntervalStartReadFromAMR(advAMR, tableReadCB2Response.EndpointBaseType,
                tableReadCB2Response.ActualConsumptionMultiplier,
                tableReadCB2Response.IntervalType, ms);
        }

        /// <summary>
        /// Copies a 100W event log response into one EndpointEventLog and appends it to
        /// ms.EndpointEventLogs. The code reads EventLogEntries[0] through [15] by fixed index, so
        /// the response must hold at least 16 entries. Any entries beyond index 15 are ignored.
        /// </summary>
        private void ProcessEventLog100WResponse(MeterSessionAdvancedAMR advAMR,
            EventLog100WResponse eventLog100WResponse, MeterSession ms)
        {
            // Set the advanced amr record read values from the communication response
            SetResponseValuesAndStatus(advAMR, eventLog100WResponse,
                (int)eventLog100WResponse.EndpointType,
                eventLog100WResponse.CollectionTimeUTC,
                AdvancedAMRCommandIdType.EventLog100W, ms);

            // Save the main information from the response in the endpoint event log record      
            var eventLog = new EndpointEventLog();
            // SetRouteRecordIndexes receives the new record together with advAMR, as every record
            // built in this file does before it is stored.
            SetRouteRecordIndexes(eventLog, advAMR);
            // The command status depends only on the first entry: 997 when entry 0 is NoEvent (no event in the log),
            // otherwise 1. NoEvent entries further down the log do not change it.
            eventLog.CommandStatus = (eventLog100WResponse.EventLogEntries[0].EventLog == EventLog.NoEvent)
                ? 997 : 1;
            // ReadStatus is 1 here in every case, even when the first entry is NoEvent and
            // CommandStatus becomes 997.
            eventLog.ReadStatus = 1;
            eventLog.EndpointTypeResponse = (int)eventLog100WResponse.EndpointType;
            // The received time is converted with ToLocalTime; a DateTime whose Kind is
            // Unspecified is treated as UTC by that conversion.
            eventLog.RequestReceivedDateTimeUTC = eventLog100WResponse.CollectionTimeUTC.ToLocalTime();

            // Save each of the 16 event log entries - NoEvent entries are stored as 255
            eventLog.Event1 = (eventLog100WResponse.EventLogEntries[0].EventLog == EventLog.NoEvent)
                ? 255 : (int)eventLog100WResponse.EventLogEntries[0].EventLog;
            // A slot whose EventTime equals DateTime.MinValue stores null instead of a converted
            // time, which also keeps MinValue out of ToLocalTime. Example: an entry with a real
            // event stores its enum number and its local time, while an empty slot stores 255 and
            // null.
            eventLog.Event1DateTimeUTC =
                (eventLog100WResponse.EventLogEntries[0].EventTime == DateTime.MinValue)
                    ? (DateTime?)null
                    : eventLog100WResponse.EventLogEntries[0].EventTime.ToLocalTime();
            // Each of the remaining entries follows the same rule as entry 0: NoEvent becomes 255,
            // any other value is stored as its enum number, and a MinValue time becomes null.
            eventLog.Event2 = (eventLog100WResponse.EventLogEntries[1].EventLog == EventLog.NoEvent)
                ? 255 : (int)eventLog100WResponse.EventLogEntries[1].EventLog;
            eventLog.Event2DateTimeUTC =
                (eventLog100WResponse.EventLogEntries[1].EventTime == DateTime.MinValue)
                    ? (DateTime?)null
                    : eventLog100WResponse.EventLogEntries[1].EventTime.ToLocalTime();
            eventLog.Event3 = (eventLog100WResponse.EventLogEntries[2].EventLog == EventLog.NoEvent)
                ? 255 : (int)eventLog100WResponse.EventLogEntries[2].EventLog;
            eventLog.Event3DateTimeUTC =
                (eventLog100WResponse.EventLogEntries[2].EventTime == DateTime.MinValue)
                    ? (DateTime?)null
                    : eventLog100WResponse.EventLogEntries[2].EventTime.ToLocalTime();
            eventLog.Event4 = (eventLog100WResponse.EventLogEntries[3].EventLog == EventLog.NoEvent)
                ? 255 : (int)eventLog100WResponse.EventLogEntries[3].EventLog;
            eventLog.Event4DateTimeUTC =
                (eventLog100WResponse.EventLogEntries[3].EventTime == DateTime.MinValue)
                    ? (DateTime?)null
                    : eventLog100WResponse.EventLogEntries[3].EventTime.ToLocalTime();
            eventLog.Event5 = (eventLog100WResponse.EventLogEntries[4].EventLog == EventLog.NoEvent)
                ? 255 : (int)eventLog100WResponse.EventLogEntries[4].EventLog;
            eventLog.Event5DateTimeUTC =
                (eventLog100WResponse.EventLogEntries[4].EventTime == DateTime.MinValue)
                    ? (DateTime?)null
                    : eventLog100WResponse.EventLogEntries[4].EventTime.ToLocalTime();
            eventLog.Event6 = (eventLog100WResponse.EventLogEntries[5].EventLog == EventLog.NoEvent)
                ? 255 : (int)eventLog100WResponse.EventLogEntries[5].EventLog;
            eventLog.Event6DateTimeUTC =
                (eventLog100WResponse.EventLogEntries[5].EventTime == DateTime.MinValue)
                    ? (DateTime?)null
                    : eventLog100WResponse.EventLogEntries[5].EventTime.ToLocalTime();
            eventLog.Event7 = (eventLog100WResponse.EventLogEntries[6].EventLog == EventLog.NoEvent)
                ? 255 : (int)eventLog100WResponse.EventLogEntries[6].EventLog;
            eventLog.Event7DateTimeUTC =
                (eventLog100WResponse.EventLogEntries[6].EventTime == DateTime.MinValue)
                    ? (DateTime?)null
                    : eventLog100WResponse.EventLogEntries[6].EventTime.ToLocalTime();
            eventLog.Event8 = (eventLog100WResponse.EventLogEntries[7].EventLog == EventLog.NoEvent)
                ? 255 : (int)eventLog100WResponse.EventLogEntries[7].EventLog;
            eventLog.Event8DateTimeUTC =
                (eventLog100WResponse.EventLogEntries[7].EventTime == DateTime.MinValue)
                    ? (DateTime?)null
                    : eventLog100WResponse.EventLogEntries[7].EventTime.ToLocalTime();
            eventLog.Event9 = (eventLog100WResponse.EventLogEntries[8].EventLog == EventLog.NoEvent)
                ? 255 : (int)eventLog100WResponse.EventLogEntries[8].EventLog;
            eventLog.Event9DateTimeUTC =
                (eventLog100WResponse.EventLogEntries[8].EventTime == DateTime.MinValue)
                    ? (DateTime?)null
                    : eventLog100WResponse.EventLogEntries[8].EventTime.ToLocalTime();
            eventLog.Event10 = (eventLog100WResponse.EventLogEntries[9].EventLog == EventLog.NoEvent)
                ? 255 : (int)eventLog100WResponse.EventLogEntries[9].EventLog;
            eventLog.Event10DateTimeUTC =
                (eventLog100WResponse.EventLogEntries[9].EventTime == DateTime.MinValue)
                    ? (DateTime?)null
                    : eventLog100WResponse.EventLogEntries[9].EventTime.ToLocalTime();
            eventLog.Event11 = (eventLog100WResponse.EventLogEntries[10].EventLog == EventLog.NoEvent)
                ? 255 : (int)eventLog100WResponse.EventLogEntries[10].EventLog;
            eventLog.Event11DateTimeUTC =
                (eventLog100WResponse.EventLogEntries[10].EventTime == DateTime.MinValue)
                    ? (DateTime?)null
                    : eventLog100WResponse.EventLogEntries[10].EventTime.ToLocalTime();
            eventLog.Event12 = (eventLog100WResponse.EventLogEntries[11].EventLog == EventLog.NoEvent)
                ? 255 : (int)eventLog100WResponse.EventLogEntries[11].EventLog;
            eventLog.Event12DateTimeUTC =
                (eventLog100WResponse.EventLogEntries[11].EventTime == DateTime.MinValue)
                    ? (DateTime?)null
                    : eventLog100WResponse.EventLogEntries[11].EventTime.ToLocalTime();
            eventLog.Event13 = (eventLog100WResponse.EventLogEntries[12].EventLog == EventLog.NoEvent)
                ? 255 : (int)eventLog100WResponse.EventLogEntries[12].EventLog;
            eventLog.Event13DateTimeUTC =
                (eventLog100WResponse.EventLogEntries[12].EventTime == DateTime.MinValue)
                    ? (DateTime?)null
                    : eventLog100WResponse.EventLogEntries[12].EventTime.ToLocalTime();
            eventLog.Event14 = (eventLog100WResponse.EventLogEntries[13].EventLog == EventLog.NoEvent)
                ? 255 : (int)eventLog100WResponse.EventLogEntries[13].EventLog;
            eventLog.Event14DateTimeUTC =
                (eventLog100WResponse.EventLogEntries[13].EventTime == DateTime.MinValue)
                    ? (DateTime?)null
                    : eventLog100WResponse.EventLogEntries[13].EventTime.ToLocalTime();
            eventLog.Event15 = (eventLog100WResponse.EventLogEntries[14].EventLog == EventLog.NoEvent)
                ? 255 : (int)eventLog100WResponse.EventLogEntries[14].EventLog;
            eventLog.Event15DateTimeUTC =
                (eventLog100WResponse.EventLogEntries[14].EventTime == DateTime.MinValue)
                    ? (DateTime?)null
                    : eventLog100WResponse.EventLogEntries[14].EventTime.ToLocalTime();
            eventLog.Event16 = (eventLog100WResponse.EventLogEntries[15].EventLog == EventLog.NoEvent)
                ? 255 : (int)eventLog100WResponse.EventLogEntries[15].EventLog;
            eventLog.Event16DateTimeUTC =
                (eventLog100WResponse.EventLogEntries[15].EventTime == DateTime.MinValue)
                    ? (DateTime?)null
                    : eventLog100WResponse.EventLogEntries[15].EventTime.ToLocalTime();

            // The record is appended only after all 16 slots are filled, so an indexing failure
            // adds no partial record to ms.EndpointEventLogs. advAMR has already been passed to
            // SetResponseValuesAndStatus by that point.
            ms.EndpointEventLogs.Add(eventLog);
        }

        /// <summary>
        /// C# picks among the four ProcessLeakSensor100WResponse overloads by the compile-time type
        /// of the second argument. This one records a fixed CommandStatus of 102 with ReadStatus 0
        /// and no sensor data, and does not call SetResponseValuesAndStatus.
        /// </summary>
        private void ProcessLeakSensor100WResponse(MeterSessionAdvancedAMR advAMR, 
            SecureResponse secureResponse, MeterSession ms)
        {
            var output = new LeakSensorOutput();
            SetRouteRecordIndexes(output, advAMR);

            output.CommandStatus = 102;
            output.ReadStatus = 0;
            output.EndpointTypeResponse = (int)secureResponse.EndpointType;

            output.RequestReceivedDateTimeUTC = secureResponse.CollectionTimeUTC.ToLocalTime();
            ms.LeakSensorOutputs.Add(output);
        }

        /// <summary>
        /// Same as the SecureResponse overload, except that RequestReceivedDateTimeUTC is never
        /// assigned. The stored record therefore keeps whatever default LeakSensorOutput gives that
        /// property.
        /// </summary>
        private void ProcessLeakSensor100WResponse(MeterSessionAdvancedAMR advAMR, 
            UnsupportedCommandResponse unsupportedResponse, MeterSession ms)
        {
            var output = new LeakSensorOutput();
            SetRouteRecordIndexes(output, advAMR);

            output.CommandStatus = 102;
            output.ReadStatus = 0;
            output.EndpointTypeResponse = (int)unsupportedResponse.EndpointType;

            ms.LeakSensorOutputs.Add(output);
        }

        /// <summary>
        /// Here CommandStatus comes from the response's PassFailCode instead of the fixed 102;
        /// ReadStatus stays 0 and no readings are added.
        /// </summary>
        private void ProcessLeakSensor100WResponse(MeterSessionAdvancedAMR advAMR, 
            PassFailResponse pfResponse, MeterSession ms)
        {
            LeakSensorOutput output = new LeakSensorOutput();
            SetRouteRecordIndexes(output, advAMR);
            
            output.CommandStatus = (int)pfResponse.PassFailCode;
            output.ReadStatus = 0;
            output.EndpointTypeResponse = (int)pfResponse.EndpointType;
            output.RequestReceivedDateTimeUTC = pfResponse.CollectionTimeUTC.ToLocalTime();
            ms.LeakSensorOutputs.Add(output);
        }

        /// <summary>
        /// The full leak sensor path fills advAMR from the response first. It then builds one
        /// LeakSensorOutput with firmware and hardware versions plus one record per data value, and
        /// appends it to ms.LeakSensorOutputs. ReadStatus is 1 here, against 0 in the three
        /// overloads above.
        /// </summary>
        private void ProcessLeakSensor100WResponse(MeterSessionAdvancedAMR advAMR,
            TwentyDayLeakSensor100WResponse leakSensor100WResponse,
        MeterSession ms)
        {
            SetResponseValuesAndStatus(advAMR, leakSensor100WResponse,
                (int)leakSensor100WResponse.EndpointType,
                leakSensor100WResponse.CollectionTimeUTC,
                AdvancedAMRCommandIdType.LeakSensor, ms);

            var output = new LeakSensorOutput();
            SetRouteRecordIndexes(output, advAMR);

            output.CommandStatus = (int)leakSensor100WResponse.PassFailCode;
            output.ReadStatus = 1;
            output.EndpointTypeResponse = (int)leakSensor100WResponse.EndpointType;

            output.FirmwareVersion = leakSensor100WResponse.LeakSensorFirmwareVersion.ToString();
            output.HardwareVersion = leakSensor100WResponse.LeakSensorHardwareVersion.ToString();

            // The index given to AddLeakSensorRecord is 1-based while the list is 0-based: with
            // three values, data[0] goes in as index 1, data[1] as 2 and data[2] as 3. An empty
            // list adds no records, but the output is still stored.
            for (var index = 1; index <= leakSensor100WResponse.LeakSensorData.Count; index++)
            {
                // Each raw value is cast to ulong and wrapped in a new LeakSensorReading whose
                // second argument is 0. This lets the path share AddLeakSensorRecord with the
                // OpenWay handler, which passes readings that are already built.
                AddLeakSensorRecord(advAMR, output,
                    new LeakSensorReading((ulong)leakSensor100WResponse.LeakSensorData[index - 1], 0), index, ms);
            }

            output.RequestReceivedDateTimeUTC = leakSensor100WResponse.CollectionTimeUTC.ToLocalTime();
            // LastReadingDateTime is stored as received, without the ToLocalTime conversion
            // applied to the received time on the line above.
            output.LastDateTimeUTC = leakSensor100WResponse.LastReadingDateTime;
            ms.LeakSensorOutputs.Add(output);
        }

        /// <summary>
        /// Mirrors the 20-day leak sensor handler, but the data items are passed to
        /// AddLeakSensorRecord as they come. No firmware or hardware versions are set on the
        /// output.
        /// </summary>
        private void ProcessOpenWayLeakSensorResponse(MeterSessionAdvancedAMR advAMR,
            OpenWayLeakSensor100WResponse olsResponse,            
            MeterSession ms)
        {
            SetResponseValuesAndStatus(advAMR, olsResponse,
                (int)olsResponse.EndpointType,
                olsResponse.CollectionTimeUTC,
                AdvancedAMRCommandIdType.LeakSensor, ms);

            var output = new LeakSensorOutput();
            SetRouteRecordIndexes(output, advAMR);

            output.CommandStatus = (int)olsResponse.PassFailCode;
            output.ReadStatus = 1;
            output.EndpointTypeResponse = (int)olsResponse.EndpointType;

            // Uses the same 1-based numbering as the 20-day handler: item [index - 1] is stored as
            // reading number index.
            for (var index = 1; index <= olsResponse.LeakSensorData.Count; index++)
            {
                AddLeakSensorRecord(advAMR, output, olsResponse.LeakSensorData[index - 1], index, ms);
            }

            output.RequestReceivedDateTimeUTC = olsResponse.CollectionTimeUTC.ToLocalTime();
            output.LastDateTimeUTC = olsResponse.LastReadingDateTime;
            ms.LeakSensorOutputs.Add(output);
        }

        /// <summary>
        /// Records a demand reset that returned only a pass/fail result. The code and endpoint type
        /// fields are copied into a DemandResult, but no demand values are set and ReadStatus is
        /// never assigned. SetResponseValuesAndStatus is not called here.
        /// </summary>
        private void ProcessFailedDemandResetResponse(MeterSessionAdvancedAMR advAMR, PassFailResponse response, MeterSession ms)
        {
            var demandResult = new DemandResult();
            demandResult.CommandStatus = (int)response.PassFailCode;
            demandResult.EndpointType = response.EndpointType;
            demandResult.EndpointSubType = response.EndpointSubtype;
            demandResult.EndpointBaseType = response.EndpointBaseType;
            demandResult.RequestReceivedDateTimeUTC = response.CollectionTimeUTC.ToLocalTime();
            SetRouteRecordIndexes(demandResult, advAMR);

            // RequestType is copied from advAMR rather than from the response.
            demandResult.RequestType = (int)advAMR.RequestType;
            ms.DemandResults.Add(demandResult);
        }

        /// <summary>
        /// Handles a full Centron Bridge demand reset response. advAMR is filled first; then a
        /// DemandResult holding continuous, cumulative and peak demand values, the reset time and
        /// the endpoint types is appended to ms.DemandResults.
        /// </summary>
        private void ProcessDemandResetResponse(MeterSessionAdvancedAMR advAMR,
            DemandResetCentronBridgeResponse response, MeterSession ms)
        {
            // Set the advanced amr record read values from the communication response
            SetResponseValuesAndStatus(advAMR, response,
                (int)(response).EndpointType,
                response.CollectionTimeUTC,
                AdvancedAMRCommandIdType.DemandResets, ms);

            // Save the main information from the response in the demand result record      
            var demandResult = new DemandResult();
            demandResult.CommandStatus = (int)response.PassFailCode;
            // Read status becomes 1 only when the data are valid and the code is not Success; a
            // successful reset, or any response with invalid data, stores 0.
            if (response.DataAreValid && response.PassFailCode != PassFailErrorCode.Success)
            {
                demandResult.ReadStatus = 1;
            }
            else
            {
                demandResult.ReadStatus = 0;
            }

            // The watt values are cast to long; if their source type carries fractions, the cast
            // truncates toward zero, so 1500.7 would be stored as 1500.
            demandResult.ContinuousCumDemandRead = (long)response.ContinuousWatts;
            demandResult.CumulativeDemandRead = (long)response.CumulativeWatts;
            // The peak demand time and the reset time both go through ToLocalTime like the
            // received time, so all three stored times in this record are local.
            demandResult.PeakDemandDateTimeUTC = response.MaxWattsDateTime.ToLocalTime();
            demandResult.PeakDemandRead = (long)response.MaxWatts;
            demandResult.RequestReceivedDateTimeUTC = response.CollectionTimeUTC.ToLocalTime();

            demandResult.ResetDemandDateTimeUTC = response.DemandResetDateTime.ToLocalTime();

            demandResult.EndpointType = response.EndpointType;
            demandResult.EndpointSubType = response.EndpointSubtype;
            demandResult.EndpointBaseType = response.EndpointBaseType;

            SetRouteRecordIndexes(demandResult, advAMR);

            demandResult.RequestType = (int)advAMR.RequestType;
            ms.DemandResults.Add(demandResult);
        }

        /// <summary>
        /// Builds a DemandResult holding only the fields common to every TwoWayResponse: received
        /// time, endpoint types, route indexes and request type. Unlike the handlers above, it sets
        /// neither CommandStatus nor ReadStatus and does not add the record to the session. The
        /// caller gets the record back and must store it if it should be kept.
        /// </summary>
        private DemandResult SetDemandResultRecord<T>(T response, MeterSessionAdvancedAMR advAMR) where T : TwoWayResponse
        {
            DemandResult demandResult = new DemandResult();
            demandResult.RequestReceivedDateTimeUTC = response.CollectionTimeUTC.ToLocalTime();            
            demandResult.EndpointBaseType = response.EndpointBaseType;
            demandResult.EndpointSubType = response.EndpointSubtype;
            demandResult.EndpointType = response.EndpointType;
            SetRouteRecordIndexes(demandResult, advAMR);
            demandResult.RequestType = (int)advAMR.RequestType;
            return demandResult;
        }

        /// <summary>
        /// Adds one TotalEnergyRead to ms.TotalEnergyReads for each CB2 record, copying unit code,
        /// value and channel; an empty collection adds nothing. Each record is passed with the same
        /// advAMR to SetRouteRecordIndexes.
        /// </summary>
        private void AddTotalEnergyResult(MeterSessionAdvancedAMR advAMR, ReadOnlyCollection<CB2TotalEnergyDataRecord> totalEnergyData, MeterSession ms)
        {
            foreach (var data in totalEnergyData)
            {
                var totalEnergy = new TotalEnergyRead();
                SetRouteRecordIndexes(totalEnergy, advAMR);
                totalEnergy.EnergyUnitCode = data.EnergyUnitCode;
                totalEnergy.TotalEnergyValue = data.TotalEnergyValue;
                totalEnergy.EnergyConfigurationChannel = data.EnergyConfigurationChannel;
                ms.TotalEnergyReads.Add(totalEnergy);
            }
        }

        /// <summary>
        /// Adds one TOUEnergyRead for each CB2 time-of-use record. It copies the current and
        /// end-of-previous-season values for each of the four rates, plus the season totals,
        /// channel and unit code. The order of ms.TOUEnergyReads follows the input order.
        /// </summary>
        private void AddTOUEnergyResult(MeterSessionAdvancedAMR advAMR, ReadOnlyCollection<CB2TimeOfUseEnergyDataRecord> touEnergyData, MeterSession ms)
        {
            foreach (var data in touEnergyData)
            {
                var touEnergy = new TOUEnergyRead();
                SetRouteRecordIndexes(touEnergy, advAMR);
                touEnergy.RateACurrentValue = data.RateACurrentValue;
                touEnergy.RateATotalAtEndOfPreviousSeason = data.RateATotalAtEndOfPreviousSeason;
                touEnergy.RateBCurrentValue = data.RateBCurrentValue;
                touEnergy.RateBTotalAtEndOfPreviousSeason = data.RateBTotalAtEndOfPreviousSeason;
                touEnergy.RateCCurrentValue = data.RateCCurrentValue;
                touEnergy.RateCTotalAtEndOfPreviousSeason = data.RateCTotalAtEndOfPreviousSeason;
                touEnergy.RateDCurrentValue = data.RateDCurrentValue;
                touEnergy.RateDTotalAtEndOfPreviousSeason = data.RateDTotalAtEndOfPreviousSeason;
                touEnergy.EnergyConfigurationChannel = data.EnergyConfigurationChannel;
                touEnergy.EnergyUnitCode = data.EnergyUnitCode;
                touEnergy.TotalAtEndOfPreviousSeason = data.TotalAtEndOfPreviousSeason;
                touEnergy.TotalEnergyForCurrentSeasonValue = data.TotalEnergyForCurrentSeasonValue;
                ms.TOUEnergyReads.Add(touEnergy);
            }
        }

        /// <summary>
        /// Adds one TotalDemandResult to ms.TotalDemandResults for each CB2 demand record, in input
        /// order.
        /// </summary>
        private void AddTotalDemandResults(MeterSessionAdvancedAMR advAMR, ReadOnlyCollection<CB2TotalDemandDataRecord> demandData, MeterSession ms)
        {
            foreach (var data in demandData)
            {
                var totalDemand = new TotalDemandResult();
                totalDemand.ContinuousDemandValue = data.ContinuousDemandValue;
                totalDemand.CumulativeDemandValue = data.CumulativeDemandValue;
                totalDemand.DemandConfigChannel = data.DemandConfigChannel;
                totalDemand.DemandEnergyType = (int)data.DemandEnergyType;
                // EnergyType on the source record can be null; in that case the result's
                // EnergyType keeps its default instead of being cast. DemandEnergyType above is
                // cast without such a check.
                if(data.EnergyType != null)
                {
                    totalDemand.EnergyType = (int)data.EnergyType;
                }
                totalDemand.MaxDemandTime = data.MaxDemandTime;
                totalDemand.MaxDemandValue = data.MaxDemandValue;
                // TotalEnergyData is copied only when present, so a null on the input leaves the
                // result's own default in place.
                if(data.TotalEnergyData != null)
                {
                    totalDemand.TotalEnergyData = data.TotalEnergyData;
                }                
                // Route indexes are set last here, after the values, whereas the energy handlers
                // above set them first. Either way, each record gets them before it is added to
                // the session.
                SetRouteRecordIndexes(totalDemand, advAMR);
                ms.TotalDemandResults.Add(totalDemand);
            }
        }
    }
}
