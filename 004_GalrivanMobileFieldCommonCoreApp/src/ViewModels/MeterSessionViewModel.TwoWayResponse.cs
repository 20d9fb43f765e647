/*
 * Records a radio two-way response against the pending advanced AMR request it answers in this
 * meter session. The request is looked up by id and rejected if it is missing, already in comms
 * error, or already answered. Otherwise the response's runtime type picks one Process method, and
 * most branches then insert the session rows tagged with this request and session into the
 * repository. Interval-type responses leave saving to the caller through the two out parameters,
 * while every other response updates the request record here. Once the request carries a response
 * command type, AMRTwoWayHelper is told about the request id.
 */
using System;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Helpers;
using Galrivan.Mobile.Field.Common.Core.Logging;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Radio;
using Galrivan.Mobile.Radio.Communication.SRead;
using Galrivan.Mobile.Radio.Communication.SRead.Endpoints;
using Galrivan.Mobile.Radio.SRead;
using Xamarin.Essentials;
using Xamarin.Forms;
using NetStandard = Newtonsoft.Json;

namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
    public partial class MeterSessionViewModel : ViewModelBase<MeterSession>
    {
		/// <summary>
		///  Save response from TwoWayResponse
		/// </summary>
		/// <param name="AdvAmrId">Adv Amr Id of request</param>
		/// <param name="twoWayResponse">TwoWay response</param>
		/// <param name="intervalsNeedSaved">True if caller needs to call SaveMessageFields</param>
		/// <returns>False if response rejected</returns>
		public bool SaveTwoWayResponse(string AdvAmrId, TwoWayResponse twoWayResponse, out bool intervalsNeedSaved, out MeterSessionAdvancedAMR msAAMRNeedsSaved)
        {
            // Both twoWayResponse and its Request are dereferenced here, before any check, so
            // callers must pass non-null values for both.
            Logger.Default.Warn(String.Format("MeterSessionViewModel-SaveTwoWayResponse {0} {1}", twoWayResponse.EndpointID,
                twoWayResponse.Request.CmdType.ToString()));

			// The out parameters must be set before the early returns below, so on rejection the
			// caller is told there is nothing to save.
			intervalsNeedSaved = false;
            msAAMRNeedsSaved = null;
			// SingleOrDefault throws if two entries in AdvancedAMRs share the same Id, so request
			// ids must be unique within the session; none matching gives null.
			MeterSessionAdvancedAMR advAMR = AdvancedAMRs.SingleOrDefault(item => item.Id == AdvAmrId);

            if (advAMR == null)
            {
				Logger.Default.Warn(String.Format("Request for two way response not found: {0} {1}", twoWayResponse.EndpointID,
					twoWayResponse.Request.CmdType.ToString()));
				// False tells the caller the response was not applied, and nothing is written to
				// the repository on this path.
				return false;
            }

			// A request already marked CommsError does not accept a late reply; it is left
			// untouched and the response is rejected.
			if (advAMR.StatusCode == AdvAMRStatusCode.CommsError)
			{
				Logger.Default.Debug("SA replay");
				return false;
			}

            // Unknown marks a request that has not yet been answered, so a second response to the
            // same request is turned away and each request is processed at most once.
            if (advAMR.ResponseCommandType != AdvancedAMRCommandIdType.Unknown) //Already processed
            {
                Logger.Default.Warn(String.Format("Two way request is already processed: {0} {1} has {2}", twoWayResponse.EndpointID,
                    twoWayResponse.Request.CmdType.ToString(), advAMR.ResponseCommandType.ToString()));
                return false;
            }

			// The type tests run top to bottom and only the first match is handled, so a response
			// type that derives from one listed earlier would be routed by the earlier branch;
			// keep that in mind when adding or reordering branches.
			if (twoWayResponse is Mimo100GResponse) //Mach10G100G Response
            {
                var mimoResponse = twoWayResponse as Mimo100GResponse;
                if (mimoResponse != null)
                {
                    ProcessMIMOResponse(advAMR, mimoResponse);
					// Setting this flag skips the repository update at the end and hands advAMR
					// back through msAAMRNeedsSaved, so the caller saves the request together with
					// the interval data.
					intervalsNeedSaved = true;
                }
            }
            else if (twoWayResponse is TwentyFourHourly100GResponse) //24 Hourly 100G Response
            {
                var hourlyResponse = twoWayResponse as TwentyFourHourly100GResponse;
                if (hourlyResponse != null)
                {
                    Process24HourlyIntervalsResponse(advAMR, hourlyResponse);
					intervalsNeedSaved = true;
				}
            }
            else if (twoWayResponse is FortyDaily100GResponse) //40 Daily 100G Response
            {
                var dailyResponse = twoWayResponse as FortyDaily100GResponse;
                if (dailyResponse != null)
                {
                    Process40DailyIntervalsResponse(advAMR, dailyResponse);
					intervalsNeedSaved = true;
				}
            }
            else if (twoWayResponse is TableRead100GResponse) // Table Read 100G Response
            {
                var tableReadResonse = twoWayResponse as TableRead100GResponse;
                if (tableReadResonse != null)
                {
                    ProcessTableReadIntervalsResponse(advAMR, tableReadResonse);
					intervalsNeedSaved = true;
				}
            }
            else if (twoWayResponse is Emimo100WResponse) //Mach10E100W Response
            {
                // EMIMO 100W responses use their own processing method, unlike the channelized
                // Centron Bridge EMIMO branch further down.
                var emimoResponse = twoWayResponse as Emimo100WResponse;
                if (emimoResponse != null)
                {
                    ProcessEMIMOResponse(advAMR, emimoResponse);
					intervalsNeedSaved = true;
				}
            }
            else if (twoWayResponse is TwentyFourHourly100WResponse) //24 Hourly 100W Response
            {
                var hourlyResponse = twoWayResponse as TwentyFourHourly100WResponse;
                if (hourlyResponse != null)
                {
                    Process24HourlyIntervalsResponse(advAMR, hourlyResponse);
					intervalsNeedSaved = true;
				}
            }
            else if (twoWayResponse is FortyDaily100WResponse) //40 Daily 100W Response
            {
                var dailyResponse = twoWayResponse as FortyDaily100WResponse;
                if (dailyResponse != null)
                {
                    Process40DailyIntervalsResponse(advAMR, dailyResponse);
					intervalsNeedSaved = true;
				}
            }
            else if (twoWayResponse is TableRead100WResponse) // Table Read 100W Response
            {
                var tableReadResonse = twoWayResponse as TableRead100WResponse;
                if (tableReadResonse != null)
                {
                    ProcessTableReadIntervalsResponse(advAMR, tableReadResonse);
					intervalsNeedSaved = true;
				}
            }
            else if (twoWayResponse is EventLog100WResponse) // Event Log 100W Response
            {
                var eventLogResonse = twoWayResponse as EventLog100WResponse;
                if (eventLogResonse != null)
                {
                    ProcessEventLog100WResponse(advAMR, eventLogResonse);
                    // Event log rows are inserted right away, filtered by both request id and
                    // session id so rows belonging to other requests in the same collection are
                    // not inserted again; the flag stays false, so advAMR is updated at the end of
                    // this method.
                    m_Repository.InsertEndpointEventLogs(EndpointEventLogs.Where(response =>
                        response.MeterSessionAdvAMRId == advAMR.Id && response.MeterSessionId == advAMR.MeterSessionId).ToList());
                }
            }
            else if (twoWayResponse is TwentyDayLeakSensor100WResponse) // Leak Sensor 100W Response
            {
                var leakSensorResonse = twoWayResponse as TwentyDayLeakSensor100WResponse;
                if (leakSensorResonse != null)
                {
                    ProcessLeakSensor100WResponse(advAMR, leakSensorResonse);
                    // Readings are inserted before outputs; both use the same request and session
                    // filter as the other inserts.
                    m_Repository.InsertLeakSensorOutputReadings(LeakSensorOutputReadings.Where(response =>
                        response.MeterSessionAdvAMRId == advAMR.Id && response.MeterSessionId == advAMR.MeterSessionId).ToList());
                    m_Repository.InsertLeakSensorOutputs(LeakSensorOutputs.Where(response =>
                        response.MeterSessionAdvAMRId == advAMR.Id && response.MeterSessionId == advAMR.MeterSessionId).ToList());
                }
            }
			//Centron Bridge Tables
			else if (twoWayResponse is MimoCentronBridgeResponse) //Centron Bridge Response - Mach10G100G
			{
				// Centron Bridge responses are passed to the same Process overloads used for the
				// 100G and 100W types above, so those overloads must accept these response types
				// too.
				var mimoResponse = twoWayResponse as MimoCentronBridgeResponse;
				if (mimoResponse != null)
				{
					ProcessMIMOResponse(advAMR, mimoResponse);
					intervalsNeedSaved = true;
				}
			}
			else if (twoWayResponse is TwentyFourHourlyCentronBridgeResponse) //Centron Bridge Response - 24 Hourly 100G
			{
				var hourlyResponse = twoWayResponse as TwentyFourHourlyCentronBridgeResponse;
				if (hourlyResponse != null)
				{
					Process24HourlyIntervalsResponse(advAMR, hourlyResponse);
					intervalsNeedSaved = true;
				}
			}
			else if (twoWayResponse is FortyDailyCentronBridgeResponse) //Centron Bridge Response - 40 Daily 100G
			{
				var dailyResponse = twoWayResponse as FortyDailyCentronBridgeResponse;
				if (dailyResponse != null)
				{
					Process40DailyIntervalsResponse(advAMR, dailyResponse);
					intervalsNeedSaved = true;
				}
			}
			else if (twoWayResponse is TableReadCentronBridgeResponse) // Centron Bridge Response - Table Read 100G
			{
				var tableReadResonse = twoWayResponse as TableReadCentronBridgeResponse;
				if (tableReadResonse != null)
				{
					ProcessTableReadIntervalsResponse(advAMR, tableReadResonse);
					intervalsNeedSaved = true;
				}
			}
			else if (twoWayResponse is ChannelizedEmimoCentronBridgeResponse) //Centron Bridge Response - Mach10E100W
			{
				var emimoResponse = twoWayResponse as ChannelizedEmimoCentronBridgeResponse;
				if (emimoResponse != null)
				{
					// The channelized EMIMO bridge response goes through ProcessMIMOResponse, not
					// ProcessEMIMOResponse.
					ProcessMIMOResponse(advAMR, emimoResponse);
					intervalsNeedSaved = true;
				}
			}
			else if (twoWayResponse is TwentyFourHourlyChannelIntervalsCentronBridgeResponse) //Centron Bridge Response - 24 Hourly 100G
			{
				var hourlyResponse = twoWayResponse as TwentyFourHourlyChannelIntervalsCentronBridgeResponse;
				if (hourlyResponse != null)
				{
					Process24HourlyIntervalsResponse(advAMR, hourlyResponse);
					intervalsNeedSaved = true;
				}
			}
			else if (twoWayResponse is FortyDailyChannelIntervalsCentronBridgeResponse) //Centron Bridge Response - 40 Daily 100G
			{
				var dailyResponse = twoWayResponse as FortyDailyChannelIntervalsCentronBridgeResponse;
				if (dailyResponse != null)
				{
					Process40DailyIntervalsResponse(advAMR, dailyResponse);
					intervalsNeedSaved = true;
				}
			}
			else if (twoWayResponse is TableReadChannelIntervalsCentronBridgeResponse) // Centron Bridge Response - Table Read 100G
			{
				var tableReadResonse = twoWayResponse as TableReadChannelIntervalsCentronBridgeResponse;
				if (tableReadResonse != null)
				{
					ProcessTableReadIntervalsResponse(advAMR, tableReadResonse);
					intervalsNeedSaved = true;
				}
			}
			else if (twoWayResponse is ValveStatus100TGGRDResponse) // TGGRD Response - Validstatus
			{
				// Unlike most branches there is no null test after the cast; the command type
				// TGGRDValveStatus is passed in explicitly rather than derived from the response.
				var gGRDRead = twoWayResponse as ValveStatus100TGGRDResponse;
				AdvancedAMRCommandIdType responseCommandType = AdvancedAMRCommandIdType.TGGRDValveStatus;
				ProcessGGRDValveStatusResponse(advAMR, gGRDRead, responseCommandType);
				m_Repository.InsertGGRDValveStatusOutputs(GGRDValveStatusOutputs.Where(response =>
						response.MeterSessionAdvAMRId == advAMR.Id && response.MeterSessionId == advAMR.MeterSessionId).ToList());
			}
			//SecureCP + 1 way Tables
			else if (twoWayResponse is ReadDaily100TCPResponse || (twoWayResponse is ReadImmediate100TCPResponse))
			{
				// Both CP read types are handled as CPCommonResponseBase, but TimeOfReading is
				// read through a cast to the concrete type because each declares it separately.
				var cpReadResponse = twoWayResponse as CPCommonResponseBase;
			    // Starts as a null DateTime?; each of the two paths below then overwrites it from
			    // the response.
			    DateTime? timeOfRead = new DateTime?();
				if (twoWayResponse is ReadDaily100TCPResponse)
				{
                    timeOfRead = ((ReadDaily100TCPResponse) twoWayResponse).TimeOfReading;
                    
                }
                else
				{
					timeOfRead = ((ReadImmediate100TCPResponse) twoWayResponse).TimeOfReading;
				}

				if (cpReadResponse != null) {
					// The CP read does not set intervalsNeedSaved, so advAMR is updated in this
					// method rather than by the caller.
					ProcessCPMIMORead(advAMR, cpReadResponse, timeOfRead);
				}
			}
			else if (twoWayResponse is TwentyDaily100TCPResponse || (twoWayResponse is AllIntervals100TCPResponse))
			{
				var cpTableResponse = twoWayResponse as CPCommonResponseBase;
				AdvancedAMRCommandIdType responseCommandType;
				// For example, an AllIntervals100TCPResponse records CPAllIntervals, and a
				// TwentyDaily100TCPResponse falls to the else and records CP20Daily.
				if ((twoWayResponse is AllIntervals100TCPResponse))
				{
					responseCommandType = AdvancedAMRCommandIdType.CPAllIntervals;
                    
                }
				else
				{
					responseCommandType = AdvancedAMRCommandIdType.CP20Daily;
					
                }

				if (cpTableResponse != null)
				{
					ProcessCPTableAnd20DailyResponse(advAMR, cpTableResponse, responseCommandType);
					intervalsNeedSaved = true;
				}
			}
			else if (twoWayResponse is SecureResponse)
			{
				var secureResponse = twoWayResponse as SecureResponse;
				if (secureResponse != null)
				{
					// The command type starts as Secure, becomes SecureDemandReset for demand
					// reset requests, and is then overridden by a bad authentication code, so a
					// DemandReset request answered with EndpointCannotAuthenticateCommand ends up
					// as SecureBadAuth.
					AdvancedAMRCommandIdType responseCommandType = AdvancedAMRCommandIdType.Secure;
					if (advAMR.RequestType == AdvancedAMRRequestTypes.DemandResetMultiple
						|| advAMR.RequestType == AdvancedAMRRequestTypes.DemandReset)
					{
						responseCommandType = AdvancedAMRCommandIdType.SecureDemandReset;
					}

					//Handle bad auth as a special case
					if (secureResponse.PassFailCode == PassFailErrorCode.EndpointCannotAuthenticateCommand )	//40 
                    {
						responseCommandType = AdvancedAMRCommandIdType.SecureBadAuth;
						// Bad authentication responses have their own rows, which are inserted
						// immediately for this request and session.
						ProcessUnAuthenticatedTwoWay(advAMR, secureResponse);
						m_Repository.InsertBadAuthResponses(BadAuthResponses.Where(response =>
							response.MeterSessionAdvAMRId == advAMR.Id && response.MeterSessionId == advAMR.MeterSessionId).ToList());
					}
                    else if (twoWayResponse.Request.CmdType == TwoWayCmdListRec.TwoWayCommandType.ReadLeakSensor100W)
                    {
                        ProcessLeakSensor100WResponse(advAMR, secureResponse);
                        m_Repository.InsertLeakSensorOutputs(LeakSensorOutputs.Where(response =>
                            response.MeterSessionAdvAMRId == advAMR.Id && response.MeterSessionId == advAMR.MeterSessionId).ToList());
                    }

					// Runs for every secure response after the special cases, with whichever
					// command type was chosen above.
					ProcessSecureResponse(advAMR, secureResponse, responseCommandType);
				}
			}
			else if (twoWayResponse is CosemResponse)
			{
				var cosemResponse = twoWayResponse as CosemResponse;
				if (cosemResponse != null)
				{
					ProcessCosemResponse(advAMR, cosemResponse);
				}
            }
            else if (twoWayResponse is PassFailResponse)
            {
                var passFailResonse = twoWayResponse as PassFailResponse;
                if (passFailResonse != null)
                {
                    // A pass/fail reply to a 100W leak sensor read still produces leak sensor
                    // outputs, which are saved before the general pass/fail handling below.
                    if (twoWayResponse.Request.CmdType == TwoWayCmdListRec.TwoWayCommandType.ReadLeakSensor100W)
                    {
                        ProcessLeakSensor100WResponse(advAMR, passFailResonse);
                        m_Repository.InsertLeakSensorOutputs(LeakSensorOutputs.Where(response =>
                            response.MeterSessionAdvAMRId == advAMR.Id && response.MeterSessionId == advAMR.MeterSessionId).ToList());
                    }

                    // Checks the request type stored on advAMR, not the command in the response,
                    // so any pass/fail reply to a demand reset request takes this path.
                    if (advAMR.RequestType == AdvancedAMRRequestTypes.DemandResetMultiple
                        || advAMR.RequestType == AdvancedAMRRequestTypes.DemandReset)
                    {
						// Demand reset requests record a pass/fail reply as a failed demand reset
						// result.
						ProcessFailedDemandResetResponse(advAMR, passFailResonse);
						m_Repository.InsertDemandResults(DemandResults.Where(response =>
					    	response.MeterSessionAdvAMRId == advAMR.Id && response.MeterSessionId == advAMR.MeterSessionId).ToList());
                    }

                    // Runs for every pass/fail reply after the leak sensor and demand reset handling
                    // above.
                    ProcessPassFailResponse(advAMR, passFailResonse);
                }
            }
			else if (twoWayResponse is UnsupportedCommandResponse)
			{
				var unsupportedCommandResponse = twoWayResponse as UnsupportedCommandResponse;
				if (unsupportedCommandResponse != null)
				{
					// An unsupported-command reply to a leak sensor read still records leak sensor
					// outputs before the unsupported handling runs.
					if (twoWayResponse.Request.CmdType == TwoWayCmdListRec.TwoWayCommandType.ReadLeakSensor100W)
					{
						ProcessLeakSensor100WResponse(advAMR, unsupportedCommandResponse);
						m_Repository.InsertLeakSensorOutputs(LeakSensorOutputs.Where(response =>
							response.MeterSessionAdvAMRId == advAMR.Id && response.MeterSessionId == advAMR.MeterSessionId).ToList());
					}

					// Runs for every unsupported-command response, whether or not the leak sensor
					// branch above ran.
					ProcessUnsupportedCmdResponse(advAMR, unsupportedCommandResponse);
				}
			}
			//Begin Centron Bridge two way results 
			else if (twoWayResponse is DemandResetCentronBridgeResponse) { // Centron Bridge Demand Reset Response
                var demandResetResonse = twoWayResponse as DemandResetCentronBridgeResponse;
                if (demandResetResonse != null)
                {
                    // Demand reset results are inserted for this request only; the request record
                    // itself is updated at the end of the method because the flag stays false.
                    ProcessDemandResetResponse(advAMR, demandResetResonse);
                    m_Repository.InsertDemandResults(DemandResults.Where(response =>
                        response.MeterSessionAdvAMRId == advAMR.Id && response.MeterSessionId == advAMR.MeterSessionId).ToList());
                }
            }
            else if (twoWayResponse is AdvancedTotalDemandResetCentronBridgeResponse) { // Centron Bridge Demand Reset Response
                var demandResetResonse = twoWayResponse as AdvancedTotalDemandResetCentronBridgeResponse;
                if (demandResetResonse != null)
                {
                    // A total demand reset fills two collections, so both plain demand results and
                    // total demand results are inserted.
                    ProcessDemandResetTotalResponses(advAMR, demandResetResonse);
                    m_Repository.InsertDemandResults(DemandResults.Where(response =>
                        response.MeterSessionAdvAMRId == advAMR.Id && response.MeterSessionId == advAMR.MeterSessionId).ToList());

                    m_Repository.InsertTotalDemandResults(TotalDemandResults.Where(response =>
                        response.MeterSessionAdvAMRId == advAMR.Id && response.MeterSessionId == advAMR.MeterSessionId).ToList());
                }
            }
            else if (twoWayResponse is AdvancedTOUDemandResetCentronBridgeResponse) { // Centron Bridge Demand Reset Response
                var demandResetResonse = twoWayResponse as AdvancedTOUDemandResetCentronBridgeResponse;
                if (demandResetResonse != null)
                {
                    // The TOU variant inserts demand results and TOU demand results, in that
                    // order.
                    ProcessDemandResetTOUResponse(advAMR, demandResetResonse);
                    m_Repository.InsertDemandResults(DemandResults.Where(response =>
                        response.MeterSessionAdvAMRId == advAMR.Id && response.MeterSessionId == advAMR.MeterSessionId).ToList());
                    m_Repository.InsertTOUDemandResults(TOUDemandResults.Where(response =>
                        response.MeterSessionAdvAMRId == advAMR.Id && response.MeterSessionId == advAMR.MeterSessionId).ToList());
                }
            }
            else if (twoWayResponse is RegisterReadMeterDataCentronBridgeResponse) { // Centron Bridge Register Read Response
                var registerDataResonse = twoWayResponse as RegisterReadMeterDataCentronBridgeResponse;
				if (registerDataResonse != null)
				{
					// Register reads are inserted with the same request and session filter as the
					// other bridge responses.
					ProcessRegisterDataResponse(advAMR, registerDataResonse);
					m_Repository.InsertRegisterReads(RegisterReads.Where(response =>
						response.MeterSessionAdvAMRId == advAMR.Id && response.MeterSessionId == advAMR.MeterSessionId).ToList());
				}
			}
			else if (twoWayResponse is TotalDemandEnergyReadMeterDataCentronBridgeResponse) // Centron Bridge Response - (Total) Demand Read
			{
                var totalDemandReadResonse = twoWayResponse as TotalDemandEnergyReadMeterDataCentronBridgeResponse;
                if (totalDemandReadResonse != null)
                {
                    // Total demand reads write both DemandResults and TotalDemandResults, matching
                    // the total demand reset branch.
                    ProcessTotalDemandEnergyRead(advAMR, totalDemandReadResonse);
                    m_Repository.InsertDemandResults(DemandResults.Where(response =>
                        response.MeterSessionAdvAMRId == advAMR.Id && response.MeterSessionId == advAMR.MeterSessionId).ToList());
                    m_Repository.InsertTotalDemandResults(TotalDemandResults.Where(response =>
                        response.MeterSessionAdvAMRId == advAMR.Id && response.MeterSessionId == advAMR.MeterSessionId).ToList());
                }
            }
            else if (twoWayResponse is TimeOfUseDemandEnergyReadMeterDataCentronBridgeResponse) // Centron Bridge Response - (TOU) Demand Read
            {
                var touDemandReadResonse = twoWayResponse as TimeOfUseDemandEnergyReadMeterDataCentronBridgeResponse;
                if (touDemandReadResonse != null)
                {
                    // TOU demand reads write both DemandResults and TOUDemandResults, matching the
                    // TOU demand reset branch.
                    ProcessTOUDemandEnergyRead(advAMR, touDemandReadResonse);
                    m_Repository.InsertDemandResults(DemandResults.Where(response =>
                        response.MeterSessionAdvAMRId == advAMR.Id && response.MeterSessionId == advAMR.MeterSessionId).ToList());
                    m_Repository.InsertTOUDemandResults(TOUDemandResults.Where(response =>
                        response.MeterSessionAdvAMRId == advAMR.Id && response.MeterSessionId == advAMR.MeterSessionId).ToList());
                }
            }
			else if (twoWayResponse is TotalEnergyReadMeterDataCentronBridgeResponse) // Centron Bridge Response - (Total) Energy Read
			{
                var totalEnergyReadResonse = twoWayResponse as TotalEnergyReadMeterDataCentronBridgeResponse;
                if (totalEnergyReadResonse != null)
                {
                    // Total energy reads also write DemandResults, followed by TotalEnergyReads.
                    ProcessTotalEnergyRead(advAMR, totalEnergyReadResonse);
                    m_Repository.InsertDemandResults(DemandResults.Where(response =>
                        response.MeterSessionAdvAMRId == advAMR.Id && response.MeterSessionId == advAMR.MeterSessionId).ToList());
                    m_Repository.InsertTotalEnergyReads(TotalEnergyReads.Where(response =>
                        response.MeterSessionAdvAMRId == advAMR.Id && response.MeterSessionId == advAMR.MeterSessionId).ToList());
                }
            }
			else if (twoWayResponse is TimeOfUseEnergyReadMeterDataCentronBridgeResponse) // Centron Bridge Response - (TOU) Energy Read
			{
                var touEnergyReadResonse = twoWayResponse as TimeOfUseEnergyReadMeterDataCentronBridgeResponse;
                if (touEnergyReadResonse != null)
                {
                    // TOU energy reads write DemandResults, followed by TOUEnergyReads.
                    ProcessTOUEnergyRead(advAMR, touEnergyReadResonse);
                    m_Repository.InsertDemandResults(DemandResults.Where(response =>
                        response.MeterSessionAdvAMRId == advAMR.Id && response.MeterSessionId == advAMR.MeterSessionId).ToList());
                    m_Repository.InsertTOUEnergyReads(TOUEnergyReads.Where(response =>
                        response.MeterSessionAdvAMRId == advAMR.Id && response.MeterSessionId == advAMR.MeterSessionId).ToList());
                }
            }
            else if (twoWayResponse is OpenWayLeakSensor100WResponse) //Open Way Leak Sensor 100W Response
            {
                var openWayLeakSensorResonse = twoWayResponse as OpenWayLeakSensor100WResponse;
                if (openWayLeakSensorResonse != null)
                {
                    // The OpenWay leak sensor response inserts readings and outputs the same way
                    // as the 100W leak sensor branch.
                    ProcessOpenWayLeakSensorResponse(advAMR, openWayLeakSensorResonse);
                    m_Repository.InsertLeakSensorOutputReadings(LeakSensorOutputReadings.Where(response =>
                        response.MeterSessionAdvAMRId == advAMR.Id && response.MeterSessionId == advAMR.MeterSessionId).ToList());
                    m_Repository.InsertLeakSensorOutputs(LeakSensorOutputs.Where(response =>
                        response.MeterSessionAdvAMRId == advAMR.Id && response.MeterSessionId == advAMR.MeterSessionId).ToList());
                }
            }
			//End Centron Bridge two way results

            if (!intervalsNeedSaved)
            {
                // Every response that did not set the flag, including a type no branch matched,
                // updates the request record here; a response of unknown type therefore still
                // returns true with the record saved unchanged.
                m_Repository.UpdateMeterSessionAdvancedAMR(advAMR);
            }
            else
            {
                // The caller now owns saving this request record, along with the message fields
                // signalled by intervalsNeedSaved.
                msAAMRNeedsSaved = advAMR;
            }

            // Only a request that now has a response command type is passed on; if processing left
            // it Unknown, the helper is not called and a later response for the same request could
            // still be accepted.
            if (advAMR.ResponseCommandType != AdvancedAMRCommandIdType.Unknown)
            {
				//Handle Meter Response (for reprogram meter)
		        AMRTwoWayHelper.Instance.ManageActiveMSAdvancedAMRList(advAMR.Id);
            }

            // True means the response was accepted, even when none of the type branches matched
            // it.
            return true;
        }
    }
}
