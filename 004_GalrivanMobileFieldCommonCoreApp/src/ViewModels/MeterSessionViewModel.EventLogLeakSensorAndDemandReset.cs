/*
 * Turns decoded endpoint responses for event-log, leak-sensor and demand-reset commands into
 * result records and appends them to the view model's collections: EndpointEventLogs,
 * LeakSensorOutputs, DemandResults, TotalEnergyReads, TOUEnergyReads and TotalDemandResults. Every
 * record built here is stamped with route record indexes through SetRouteRecordIndexes, which ties
 * it back to the AdvancedAMR request it answers. Handlers for data-bearing responses first call
 * SetResponseValuesAndStatus with the matching AdvancedAMRCommandIdType and then build their
 * record. The failure overloads and the failed demand-reset handler skip that call and store only
 * status, endpoint type and, where available, collection time. Most timestamps are converted with
 * ToLocalTime before storage, but some are copied exactly as received.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using MobileEnums = Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Radio.Communication.SRead.Endpoints;

using Galrivan.Mobile.Common;
using Galrivan.Mobile.Radio.SRead;
using Galrivan.Mobile.Radio.Communication;

namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
    public partial class MeterSessionViewModel : ViewModelBase<MeterSession>
    {
        /// <summary>
        /// Flattens a 100W event-log response into one EndpointEventLog with sixteen numbered
        /// event/time slot pairs. It reads EventLogEntries[0] through EventLogEntries[15] directly
        /// by index, so the response must carry at least sixteen entries or an indexing exception
        /// is thrown before anything is added.
        /// </summary>
        private void ProcessEventLog100WResponse(MeterSessionAdvancedAMR advAMR, EventLog100WResponse eventLog100WResponse)
        {
            // Records the overall response against the AdvancedAMR request under the EventLog100W
            // command type before the detailed record is built.
            SetResponseValuesAndStatus(advAMR, eventLog100WResponse,
                                        (int)(eventLog100WResponse.EndpointType),
                                        eventLog100WResponse.CollectionTimeUTC, AdvancedAMRCommandIdType.EventLog100W);

            // The command status depends only on the first entry. If entry 0 is NoEvent, the whole
            // log is marked InvalidResponse, even when later entries hold events.
            EndpointEventLog endpointEventLog = new EndpointEventLog();
            SetRouteRecordIndexes(endpointEventLog, advAMR);
            if (eventLog100WResponse.EventLogEntries[0].EventLog == EventLog.NoEvent)
                endpointEventLog.CommandStatus = (int)AdvancedResponseCodes.InvalidResponse;
            else endpointEventLog.CommandStatus = (int)AdvancedResponseCodes.Pass;
            // ReadStatus is Good in both branches above, so an InvalidResponse log still counts as
            // read.
            endpointEventLog.ReadStatus = (int)ReadStatuses.Good;
            endpointEventLog.EndpointTypeResponse = (int)eventLog100WResponse.EndpointType;
            // The property name says UTC, but the value stored is the collection time converted to
            // local time. The same holds for every event time below.
            endpointEventLog.RequestReceivedDateTimeUTC = eventLog100WResponse.CollectionTimeUTC.ToLocalTime();
            // Each slot applies the same two rules. NoEvent is stored as 255 instead of its enum
            // value, and a DateTime.MinValue time is stored as null instead of being converted.
            // For example, if entry 0 is NoEvent with time MinValue, then Event1 = 255 and
            // Event1DateTimeUTC = null.
            endpointEventLog.Event1 = (eventLog100WResponse.EventLogEntries[0].EventLog == EventLog.NoEvent) ? 255 : (int)eventLog100WResponse.EventLogEntries[0].EventLog;
            endpointEventLog.Event1DateTimeUTC =
                (eventLog100WResponse.EventLogEntries[0].EventTime == DateTime.MinValue) ? (DateTime?)null : eventLog100WResponse.EventLogEntries[0].EventTime.ToLocalTime();
            // Slot n always takes entry n-1, so Event2 comes from EventLogEntries[1] and Event16
            // from EventLogEntries[15].
            endpointEventLog.Event2 = (eventLog100WResponse.EventLogEntries[1].EventLog == EventLog.NoEvent) ? 255 : (int)eventLog100WResponse.EventLogEntries[1].EventLog;
            endpointEventLog.Event2DateTimeUTC =
                (eventLog100WResponse.EventLogEntries[1].EventTime == DateTime.MinValue) ? (DateTime?)null : eventLog100WResponse.EventLogEntries[1].EventTime.ToLocalTime();
            endpointEventLog.Event3 = (eventLog100WResponse.EventLogEntries[2].EventLog == EventLog.NoEvent) ? 255 : (int)eventLog100WResponse.EventLogEntries[2].EventLog;
            endpointEventLog.Event3DateTimeUTC =
                (eventLog100WResponse.EventLogEntries[2].EventTime == DateTime.MinValue) ? (DateTime?)null : eventLog100WResponse.EventLogEntries[2].EventTime.ToLocalTime();
            endpointEventLog.Event4 = (eventLog100WResponse.EventLogEntries[3].EventLog == EventLog.NoEvent) ? 255 : (int)eventLog100WResponse.EventLogEntries[3].EventLog;
            endpointEventLog.Event4DateTimeUTC =
                (eventLog100WResponse.EventLogEntries[3].EventTime == DateTime.MinValue) ? (DateTime?)null : eventLog100WResponse.EventLogEntries[3].EventTime.ToLocalTime();
            endpointEventLog.Event5 = (eventLog100WResponse.EventLogEntries[4].EventLog == EventLog.NoEvent) ? 255 : (int)eventLog100WResponse.EventLogEntries[4].EventLog;
            endpointEventLog.Event5DateTimeUTC =
                (eventLog100WResponse.EventLogEntries[4].EventTime == DateTime.MinValue) ? (DateTime?)null : eventLog100WResponse.EventLogEntries[4].EventTime.ToLocalTime();
            endpointEventLog.Event6 = (eventLog100WResponse.EventLogEntries[5].EventLog == EventLog.NoEvent) ? 255 : (int)eventLog100WResponse.EventLogEntries[5].EventLog;
            endpointEventLog.Event6DateTimeUTC =
                (eventLog100WResponse.EventLogEntries[5].EventTime == DateTime.MinValue) ? (DateTime?)null : eventLog100WResponse.EventLogEntries[5].EventTime.ToLocalTime();
            endpointEventLog.Event7 = (eventLog100WResponse.EventLogEntries[6].EventLog == EventLog.NoEvent) ? 255 : (int)eventLog100WResponse.EventLogEntries[6].EventLog;
            endpointEventLog.Event7DateTimeUTC =
                (eventLog100WResponse.EventLogEntries[6].EventTime == DateTime.MinValue) ? (DateTime?)null : eventLog100WResponse.EventLogEntries[6].EventTime.ToLocalTime(); ;
            endpointEventLog.Event8 = (eventLog100WResponse.EventLogEntries[7].EventLog == EventLog.NoEvent) ? 255 : (int)eventLog100WResponse.EventLogEntries[7].EventLog;
            endpointEventLog.Event8DateTimeUTC =
                (eventLog100WResponse.EventLogEntries[7].EventTime == DateTime.MinValue) ? (DateTime?)null : eventLog100WResponse.EventLogEntries[7].EventTime.ToLocalTime(); ;
            endpointEventLog.Event9 = (eventLog100WResponse.EventLogEntries[8].EventLog == EventLog.NoEvent) ? 255 : (int)eventLog100WResponse.EventLogEntries[8].EventLog;
            endpointEventLog.Event9DateTimeUTC =
                (eventLog100WResponse.EventLogEntries[8].EventTime == DateTime.MinValue) ? (DateTime?)null : eventLog100WResponse.EventLogEntries[8].EventTime.ToLocalTime(); ;
            endpointEventLog.Event10 = (eventLog100WResponse.EventLogEntries[9].EventLog == EventLog.NoEvent) ? 255 : (int)eventLog100WResponse.EventLogEntries[9].EventLog;
            endpointEventLog.Event10DateTimeUTC =
                (eventLog100WResponse.EventLogEntries[9].EventTime == DateTime.MinValue) ? (DateTime?)null : eventLog100WResponse.EventLogEntries[9].EventTime.ToLocalTime(); ;
            endpointEventLog.Event11 = (eventLog100WResponse.EventLogEntries[10].EventLog == EventLog.NoEvent) ? 255 : (int)eventLog100WResponse.EventLogEntries[10].EventLog;
            endpointEventLog.Event11DateTimeUTC =
                (eventLog100WResponse.EventLogEntries[10].EventTime == DateTime.MinValue) ? (DateTime?)null : eventLog100WResponse.EventLogEntries[10].EventTime.ToLocalTime(); ;
            endpointEventLog.Event12 = (eventLog100WResponse.EventLogEntries[11].EventLog == EventLog.NoEvent) ? 255 : (int)eventLog100WResponse.EventLogEntries[11].EventLog;
            endpointEventLog.Event12DateTimeUTC =
                (eventLog100WResponse.EventLogEntries[11].EventTime == DateTime.MinValue) ? (DateTime?)null : eventLog100WResponse.EventLogEntries[11].EventTime.ToLocalTime(); ;
            endpointEventLog.Event13 = (eventLog100WResponse.EventLogEntries[12].EventLog == EventLog.NoEvent) ? 255 : (int)eventLog100WResponse.EventLogEntries[12].EventLog;
            endpointEventLog.Event13DateTimeUTC =
                (eventLog100WResponse.EventLogEntries[12].EventTime == DateTime.MinValue) ? (DateTime?)null : eventLog100WResponse.EventLogEntries[12].EventTime.ToLocalTime(); ;
            endpointEventLog.Event14 = (eventLog100WResponse.EventLogEntries[13].EventLog == EventLog.NoEvent) ? 255 : (int)eventLog100WResponse.EventLogEntries[13].EventLog;
            endpointEventLog.Event14DateTimeUTC =
                (eventLog100WResponse.EventLogEntries[13].EventTime == DateTime.MinValue) ? (DateTime?)null : eventLog100WResponse.EventLogEntries[13].EventTime.ToLocalTime(); ;
            endpointEventLog.Event15 = (eventLog100WResponse.EventLogEntries[14].EventLog == EventLog.NoEvent) ? 255 : (int)eventLog100WResponse.EventLogEntries[14].EventLog;
            endpointEventLog.Event15DateTimeUTC =
                (eventLog100WResponse.EventLogEntries[14].EventTime == DateTime.MinValue) ? (DateTime?)null : eventLog100WResponse.EventLogEntries[14].EventTime.ToLocalTime(); ;
            endpointEventLog.Event16 = (eventLog100WResponse.EventLogEntries[15].EventLog == EventLog.NoEvent) ? 255 : (int)eventLog100WResponse.EventLogEntries[15].EventLog;
            endpointEventLog.Event16DateTimeUTC =
                (eventLog100WResponse.EventLogEntries[15].EventTime == DateTime.MinValue) ? (DateTime?)null : eventLog100WResponse.EventLogEntries[15].EventTime.ToLocalTime(); ;

            // The record joins the collection only after all sixteen slots are filled, so a failed
            // index leaves the collection unchanged.
            EndpointEventLogs.Add(endpointEventLog);
        }

        /// <summary>
        /// Handles a secure-response outcome for a leak-sensor request. It stores a
        /// SecurityCodeError status with ReadStatus NotRead and no readings, and it does not call
        /// SetResponseValuesAndStatus.
        /// </summary>
        private void ProcessLeakSensor100WResponse(MeterSessionAdvancedAMR advAMR, SecureResponse secureResponse)
        {
            LeakSensorOutput leakSensorOutput = new LeakSensorOutput();
            SetRouteRecordIndexes(leakSensorOutput, advAMR);
            leakSensorOutput.CommandStatus = (int)AdvancedResponseCodes.SecurityCodeError;
            leakSensorOutput.ReadStatus = (int)ReadStatuses.NotRead;
            leakSensorOutput.EndpointTypeResponse = (int)secureResponse.EndpointType;
            leakSensorOutput.RequestReceivedDateTimeUTC = secureResponse.CollectionTimeUTC.ToLocalTime();
            LeakSensorOutputs.Add(leakSensorOutput);
        }

        /// <summary>
        /// Handles an unsupported-command outcome for a leak-sensor request. It stores the same
        /// SecurityCodeError and NotRead values as the secure overload. No collection time is taken
        /// from this response, so RequestReceivedDateTimeUTC keeps the record's default.
        /// </summary>
        private void ProcessLeakSensor100WResponse(MeterSessionAdvancedAMR advAMR, UnsupportedCommandResponse unsupportedResponse)
        {
            LeakSensorOutput leakSensorOutput = new LeakSensorOutput();
            SetRouteRecordIndexes(leakSensorOutput, advAMR);
            leakSensorOutput.CommandStatus = (int)AdvancedResponseCodes.SecurityCodeError;
            leakSensorOutput.ReadStatus = (int)ReadStatuses.NotRead;
            leakSensorOutput.EndpointTypeResponse = (int)unsupportedResponse.EndpointType;
            LeakSensorOutputs.Add(leakSensorOutput);
        }

        /// <summary>
        /// Handles a bare pass/fail outcome. The endpoint's own PassFailCode becomes the command
        /// status, but ReadStatus stays NotRead because no sensor data came back.
        /// </summary>
        private void ProcessLeakSensor100WResponse(MeterSessionAdvancedAMR advAMR, PassFailResponse pfResponse)
        {
            LeakSensorOutput leakSensorOutput = new LeakSensorOutput();
            SetRouteRecordIndexes(leakSensorOutput, advAMR);
            leakSensorOutput.CommandStatus = (int)pfResponse.PassFailCode;
            leakSensorOutput.ReadStatus = (int)ReadStatuses.NotRead;
            leakSensorOutput.EndpointTypeResponse = (int)pfResponse.EndpointType;
            leakSensorOutput.RequestReceivedDateTimeUTC = pfResponse.CollectionTimeUTC.ToLocalTime();
            LeakSensorOutputs.Add(leakSensorOutput);
        }

        /// <summary>
        /// Builds a leak-sensor output from a twenty-day response. It carries firmware and hardware
        /// versions plus one reading record per raw data value, and it registers the response under
        /// the LeakSensor command type.
        /// </summary>
        private void ProcessLeakSensor100WResponse(MeterSessionAdvancedAMR advAMR, TwentyDayLeakSensor100WResponse leakSensor100WResponse)
        {
            SetResponseValuesAndStatus(advAMR, leakSensor100WResponse,
                                                (int)(leakSensor100WResponse.EndpointType),
                                                leakSensor100WResponse.CollectionTimeUTC, AdvancedAMRCommandIdType.LeakSensor);
            LeakSensorOutput leakSensorOutput = new LeakSensorOutput();
            SetRouteRecordIndexes(leakSensorOutput, advAMR);
            // The command status comes from the endpoint's pass/fail code, while ReadStatus is set
            // to Good whatever that code is.
            leakSensorOutput.CommandStatus = (int)leakSensor100WResponse.PassFailCode;
            leakSensorOutput.ReadStatus = (int)ReadStatuses.Good;
            leakSensorOutput.EndpointTypeResponse = (int)leakSensor100WResponse.EndpointType;
            // Both versions are stored as their ToString text, not as numeric fields.
            leakSensorOutput.FirmwareVersion = leakSensor100WResponse.LeakSensorFirmwareVersion.ToString();
            leakSensorOutput.HardwareVersion = leakSensor100WResponse.LeakSensorHardwareVersion.ToString();
            // Reading numbers are 1-based and map to LeakSensorData[readingNumber - 1]. With 20
            // values, AddLeakSensorRecord runs for readings 1 to 20. With an empty list no reading
            // is added, but the output is still stored with ReadStatus Good.
            for (int readingNumber = 1; readingNumber <= leakSensor100WResponse.LeakSensorData.Count; readingNumber++)
            {
                // Each raw value is cast to UInt64 and wrapped in a new LeakSensorReading whose
                // second argument is always 0.
                AddLeakSensorRecord(advAMR, leakSensorOutput, new LeakSensorReading((UInt64)leakSensor100WResponse.LeakSensorData[readingNumber - 1], 0), readingNumber);
            }
            leakSensorOutput.RequestReceivedDateTimeUTC = leakSensor100WResponse.CollectionTimeUTC.ToLocalTime();
            // LastReadingDateTime is copied as received, with no ToLocalTime conversion, unlike
            // RequestReceivedDateTimeUTC just above.
            leakSensorOutput.LastDateTimeUTC = leakSensor100WResponse.LastReadingDateTime;
            LeakSensorOutputs.Add(leakSensorOutput);
        }

        /// <summary>
        /// Builds a leak-sensor output from an OpenWay response. It follows the twenty-day path,
        /// but its data items are already LeakSensorReading objects and are passed on unchanged,
        /// and no firmware or hardware versions are set.
        /// </summary>
        private void ProcessOpenWayLeakSensorResponse(MeterSessionAdvancedAMR advAMR, OpenWayLeakSensor100WResponse olsResponse)
        {
            SetResponseValuesAndStatus(advAMR, olsResponse,
                                        (int)(olsResponse.EndpointType),
                                        olsResponse.CollectionTimeUTC, AdvancedAMRCommandIdType.LeakSensor);
            LeakSensorOutput leakSensorOutput = new LeakSensorOutput();
            SetRouteRecordIndexes(leakSensorOutput, advAMR);
            leakSensorOutput.CommandStatus = (int)olsResponse.PassFailCode;
            leakSensorOutput.ReadStatus = (int)ReadStatuses.Good;
            leakSensorOutput.EndpointTypeResponse = (int)olsResponse.EndpointType;
            // Same 1-based numbering as the twenty-day handler: reading n comes from
            // LeakSensorData[n - 1].
            for (int readingNumber = 1; readingNumber <= olsResponse.LeakSensorData.Count; readingNumber++)
            {
                AddLeakSensorRecord(advAMR, leakSensorOutput, olsResponse.LeakSensorData[readingNumber - 1], readingNumber);
            }
            leakSensorOutput.RequestReceivedDateTimeUTC = olsResponse.CollectionTimeUTC.ToLocalTime();
            leakSensorOutput.LastDateTimeUTC = olsResponse.LastReadingDateTime;
            LeakSensorOutputs.Add(leakSensorOutput);
        }

        /// <summary>
        /// Records a demand reset that came back as a bare pass/fail response. It stores the code,
        /// the endpoint type fields, the local collection time and the request type. ReadStatus is
        /// never assigned, and SetResponseValuesAndStatus is not called.
        /// </summary>
        private void ProcessFailedDemandResetResponse(MeterSessionAdvancedAMR advAMR, PassFailResponse response)
        {
            DemandResult demandResult = new DemandResult();
            demandResult.CommandStatus = (int)response.PassFailCode;
            demandResult.EndpointType = response.EndpointType;
            demandResult.EndpointSubType = response.EndpointSubtype;
            demandResult.EndpointBaseType = response.EndpointBaseType;
            demandResult.RequestReceivedDateTimeUTC = response.CollectionTimeUTC.ToLocalTime();
            SetRouteRecordIndexes(demandResult, advAMR);
            // The request type is taken from the originating AdvancedAMR request, not from the
            // response.
            demandResult.RequestType = (int)advAMR.RequestType;
            DemandResults.Add(demandResult);
        }

        /// <summary>
        /// Builds a DemandResult from a Centron bridge demand-reset response, carrying continuous,
        /// cumulative and peak demand along with the peak and reset times.
        /// </summary>
        private void ProcessDemandResetResponse(MeterSessionAdvancedAMR advAMR, DemandResetCentronBridgeResponse response)
        {
            SetResponseValuesAndStatus(advAMR, response,
                                        (int)response.EndpointType,
                                        response.CollectionTimeUTC,
                                        AdvancedAMRCommandIdType.DemandResets);
            DemandResult demandResult = new DemandResult();
            demandResult.CommandStatus = (int)response.PassFailCode;

            // ReadStatus is Good only when both conditions hold. For example, valid data with a
            // Fail code, or invalid data with any code, gives NotRead. The demand values below are
            // copied in either case.
            if (response.DataAreValid && response.PassFailCode != PassFailErrorCode.Fail)
            {
                demandResult.ReadStatus = (int)ReadStatuses.Good;
            }
            else
            {
                demandResult.ReadStatus = (int)ReadStatuses.NotRead;
            }

            demandResult.ContinuousCumDemandRead = (long)response.ContinuousWatts;
            demandResult.CumulativeDemandRead = (long)response.CumulativeWatts;
            // Peak and reset times are converted to local time here, unlike the total-response
            // handler further down, which stores its reset times as received.
            demandResult.PeakDemandDateTimeUTC = response.MaxWattsDateTime.ToLocalTime();
            demandResult.PeakDemandRead = (long)response.MaxWatts;
            demandResult.RequestReceivedDateTimeUTC = response.CollectionTimeUTC.ToLocalTime();
            demandResult.ResetDemandDateTimeUTC = response.DemandResetDateTime.ToLocalTime();
            demandResult.EndpointType = response.EndpointType;
            demandResult.EndpointSubType = response.EndpointSubtype;
            demandResult.EndpointBaseType = response.EndpointBaseType;
            SetRouteRecordIndexes(demandResult, advAMR);
            demandResult.RequestType = (int)advAMR.RequestType;
            DemandResults.Add(demandResult);
        }

        /// <summary>
        /// Creates a DemandResult filled with the fields every TwoWayResponse shares: local
        /// collection time, endpoint base type, subtype and type, plus route indexes and request
        /// type. The caller must still set ReadStatus, CommandStatus and any command-specific
        /// values, and must add the record to DemandResults itself.
        /// </summary>
        private DemandResult SetDemandResultRecord<T>(T response, MeterSessionAdvancedAMR advAMR) where T : TwoWayResponse
        {
            DemandResult demand = new DemandResult();
            demand.RequestReceivedDateTimeUTC = response.CollectionTimeUTC.ToLocalTime();
            demand.EndpointBaseType = response.EndpointBaseType;
            demand.EndpointSubType = response.EndpointSubtype;
            demand.EndpointType = response.EndpointType;
            SetRouteRecordIndexes(demand, advAMR);
            demand.RequestType = (int)advAMR.RequestType;
            return demand;
        }

        /// <summary>
        /// Adds one TotalEnergyRead per incoming record, copying unit code, value and configuration
        /// channel. An empty collection adds nothing.
        /// </summary>
        private void AddTotalEnergyResult(MeterSessionAdvancedAMR advAMR, ReadOnlyCollection<CB2TotalEnergyDataRecord> totalEnergyData)
        {
            foreach (var energy in totalEnergyData)
            {
                TotalEnergyRead total = new TotalEnergyRead();
                SetRouteRecordIndexes(total, advAMR);
                total.EnergyUnitCode = energy.EnergyUnitCode;
                total.TotalEnergyValue = energy.TotalEnergyValue;
                total.EnergyConfigurationChannel = energy.EnergyConfigurationChannel;
                TotalEnergyReads.Add(total);
            }
        }

        /// <summary>
        /// Adds one TOUEnergyRead per time-of-use record. It copies the current value and the
        /// end-of-previous-season total for each of rates A to D, plus the channel, unit code and
        /// whole-season totals.
        /// </summary>
        private void AddTOUEnergyResult(MeterSessionAdvancedAMR advAMR, ReadOnlyCollection<CB2TimeOfUseEnergyDataRecord> touEnergyData)
        {
            foreach (CB2TimeOfUseEnergyDataRecord tou in touEnergyData)
            {
                TOUEnergyRead touRead = new TOUEnergyRead();
                SetRouteRecordIndexes(touRead, advAMR);
                touRead.RateACurrentValue = tou.RateACurrentValue;
                touRead.RateATotalAtEndOfPreviousSeason = tou.RateATotalAtEndOfPreviousSeason;
                touRead.RateBCurrentValue = tou.RateBCurrentValue;
                touRead.RateBTotalAtEndOfPreviousSeason = tou.RateBTotalAtEndOfPreviousSeason;
                touRead.RateCCurrentValue = tou.RateCCurrentValue;
                touRead.RateCTotalAtEndOfPreviousSeason = tou.RateCTotalAtEndOfPreviousSeason;
                touRead.RateDCurrentValue = tou.RateDCurrentValue;
                touRead.RateDTotalAtEndOfPreviousSeason = tou.RateDTotalAtEndOfPreviousSeason;
                touRead.EnergyConfigurationChannel = tou.EnergyConfigurationChannel;
                touRead.EnergyUnitCode = tou.EnergyUnitCode;
                touRead.TotalAtEndOfPreviousSeason = tou.TotalAtEndOfPreviousSeason;
                touRead.TotalEnergyForCurrentSeasonValue = tou.TotalEnergyForCurrentSeasonValue;
                TOUEnergyReads.Add(touRead);
            }
        }

        /// <summary>
        /// Adds one TotalDemandResult per demand record, each tagged with the same route indexes.
        /// </summary>
        private void AddTotalDemandResults(MeterSessionAdvancedAMR advAMR, ReadOnlyCollection<CB2TotalDemandDataRecord> demandData)
        {
            foreach (CB2TotalDemandDataRecord total in demandData)
            {
                TotalDemandResult totalRead = new TotalDemandResult();
                totalRead.ContinuousDemandValue = total.ContinuousDemandValue;
                totalRead.CumulativeDemandValue = total.CumulativeDemandValue;
                totalRead.DemandConfigChannel = total.DemandConfigChannel;
                totalRead.DemandEnergyType = (int)(total.DemandEnergyType);
                // EnergyType and TotalEnergyData are copied only when the source has them.
                // Otherwise the new record keeps its default values for those fields.
                if (total.EnergyType != null)
                    totalRead.EnergyType = (int)(total.EnergyType);
                totalRead.MaxDemandTime = total.MaxDemandTime;
                totalRead.MaxDemandValue = total.MaxDemandValue;
                if (total.TotalEnergyData != null)
                    totalRead.TotalEnergyData = total.TotalEnergyData;
                SetRouteRecordIndexes(totalRead, advAMR);
                TotalDemandResults.Add(totalRead);
            }
        }

        /// <summary>
        /// Handles a total demand-reset response. It registers the response under DemandResets,
        /// adds a DemandResult built by SetDemandResultRecord, and then adds one TotalDemandResult
        /// per entry in DemandData.
        /// </summary>
        private void ProcessDemandResetTotalResponses(MeterSessionAdvancedAMR advAMR, AdvancedTotalDemandResetCentronBridgeResponse response)
        {
            SetResponseValuesAndStatus(advAMR, response, (int)response.EndpointType, response.CollectionTimeUTC, AdvancedAMRCommandIdType.DemandResets);
            DemandResult demand = this.SetDemandResultRecord<AdvancedTotalDemandResetCentronBridgeResponse>(response, advAMR);
            SetRouteRecordIndexes(demand, advAMR);

            // This is the same rule as in ProcessDemandResetResponse, written the other way round:
            // invalid data or a Fail code gives NotRead, and anything else gives Good.
            if (!response.DataAreValid || response.PassFailCode == PassFailErrorCode.Fail)
            {
                demand.ReadStatus = (int)ReadStatuses.NotRead;
            }
            else
            {
                demand.ReadStatus = (int)ReadStatuses.Good;
            }

            demand.CommandStatus = (int)response.PassFailCode;
            // Both reset times and the reset count are copied as received, with no ToLocalTime
            // conversion.
            demand.ResetDemandDateTimeUTC = response.DemandResetDateTime;
            demand.DeviceClass = (int)response.DeviceClass;
            demand.DemandResetCount = response.DemandResetCount;
            demand.PreviousResetDemandDateTimeUTC = response.PrevDemandResetDateTime;

            DemandResults.Add(demand);

            // The per-channel demand records are added only after the summary DemandResult is in
            // DemandResults, and they share its route indexes.
            AddTotalDemandResults(advAMR, response.DemandData);
        }
    } //class MeterSessionViewModel
} //namespace
