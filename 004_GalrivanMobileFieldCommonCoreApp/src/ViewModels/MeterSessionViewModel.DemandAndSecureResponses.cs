/*
 * Converts decoded radio responses from meters into result records and stamps the originating
 * MeterSessionAdvancedAMR request with the response's endpoint type, local collection time,
 * response command type and status codes. Most read handlers first call
 * SetResponseValuesAndStatus, then build records, give each one route and session indexes through
 * SetRouteRecordIndexes, and queue them on the view model's collections (DemandResults,
 * TOUDemandResults, RegisterReads, BadAuthResponses, GGRDValveStatusOutputs). The SCM bad-auth
 * path is the exception: it writes straight to the repository. The helper region finds requests
 * that never got a response, marks them as reconfigured or unsupported, and saves them together
 * with the meter session. The rest of the partial class edits the meter value and exposes display
 * state for the read method and the reading direction.
 */
namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Galrivan.Mobile.Common.Data;
    using Galrivan.Mobile.Common.Enumerations;
    using Galrivan.Mobile.Field.Common.Core.Logging;
    using Galrivan.Mobile.Field.Common.CoreApplication.Data;
    using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
    using Galrivan.Mobile.Radio.Communication.SRead.Endpoints;

    public partial class MeterSessionViewModel : ViewModelBase<MeterSession>
    {
        /// <summary>
        /// This method will transform the <see cref="CB2TimeOfUseDemandDataRecord"/> into a 
        /// <see cref="TOUDemandResult"/>. It will then push the transformed record into the
        /// <see cref="TOUDemandResults"/> for storage in the database by the ViewModel.
        /// This is used for ProcessDemandResetTOUResponse and ProcessTOUDemandEnergyRead.
        /// </summary>
        /// <param name="advAMR">The MeterSessionAdvancedAMR which contained the <see cref="CB2TimeOfUseDemandDataRecord"/></param>
        /// <param name="touDemandData">The <see cref="CB2TimeOfUseDemandDataRecord"/> which is being transformed</param>
        private void AddTOUDemandResults(MeterSessionAdvancedAMR advAMR, 
            System.Collections.ObjectModel.ReadOnlyCollection<Radio.SRead.CB2TimeOfUseDemandDataRecord> touDemandData)
        {
            // Each incoming record produces exactly one TOUDemandResult, so an empty collection
            // adds nothing. The collection itself must not be null, because foreach would throw.
            foreach (Radio.SRead.CB2TimeOfUseDemandDataRecord record in touDemandData)
            {
                TOUDemandResult tou = new TOUDemandResult();
                tou.DemandConfigChannel = record.DemandConfigChannel;
                // Enum values are stored as ints. EnergyType is nullable and is copied only when
                // it has a value; otherwise the new TOUDemandResult keeps its default.
                tou.DemandEnergyType = (int)record.DemandEnergyType;

                if (record.EnergyType != null)
                {
                    tou.EnergyType = (int)record.EnergyType.Value;
                }

                tou.MaxTotalDemandTime = record.MaxTotalDemandTime;
                tou.MaxTotalDemandValue = record.MaxTotalDemandValue;
                tou.RateA_ContinuousDemandValue = record.RateA_ContinuousDemandValue;
                tou.RateA_CumulativeDemandValue = record.RateA_CumulativeDemandValue;
                tou.RateA_MaxDemandValue = record.RateA_MaxDemandValue;
                tou.RateB_ContinuousDemandValue = record.RateB_ContinuousDemandValue;
                tou.RateB_CumulativeDemandValue = record.RateB_CumulativeDemandValue;
                tou.RateB_MaxDemandValue = record.RateB_MaxDemandValue;
                tou.RateC_ContinuousDemandValue = record.RateC_ContinuousDemandValue;
                tou.RateC_CumulativeDemandValue = record.RateC_CumulativeDemandValue;
                tou.RateC_MaxDemandValue = record.RateC_MaxDemandValue;
                tou.RateD_ContinuousDemandValue = record.RateD_ContinuousDemandValue;
                tou.RateD_CumulativeDemandValue = record.RateD_CumulativeDemandValue;
                tou.RateD_MaxDemandValue = record.RateD_MaxDemandValue;
                tou.TotalContinuousDemandValue = record.TotalContinuousDemandValue;
                tou.TotalCumulativeDemandValue = record.TotalCumulativeDemandValue;

                // TotalEnergyData is assigned only when present, so a missing block leaves the new
                // record's default value in place.
                if (record.TotalEnergyData != null)
                {
                    tou.TotalEnergyData = record.TotalEnergyData;
                }

                // The route id and meter session id come from advAMR, which ties every TOU result
                // row back to the request that produced it.
                SetRouteRecordIndexes(tou, advAMR);

                TOUDemandResults.Add(tou);
            }
        }

        private void ProcessDemandResetTOUResponse(MeterSessionAdvancedAMR advAMR, 
            AdvancedTOUDemandResetCentronBridgeResponse response)
        {
            // The request is stamped with the DemandResetTimeOfUse command id and the response's
            // status before any result rows are built.
            SetResponseValuesAndStatus(advAMR, response, (int)response.EndpointType, response.CollectionTimeUTC,
                AdvancedAMRCommandIdType.DemandResetTimeOfUse);

            DemandResult demand = SetDemandResultRecord(response, advAMR);
            SetRouteRecordIndexes(demand, advAMR);

            // ReadStatus is 0 only when the data are flagged invalid or the meter answered
            // InvalidCommand. Any other pass/fail code with valid data gives 1. For example,
            // DataAreValid true with NotSupported still yields 1.
            if (response.DataAreValid == false || response.PassFailCode == Radio.SRead.PassFailErrorCode.InvalidCommand)
            {
                demand.ReadStatus = 0;
            }
            else
            {
                demand.ReadStatus = 1;
            }
            // The raw pass/fail code is kept as an int beside ReadStatus, so the exact outcome
            // stays available even when ReadStatus is 1.
            demand.CommandStatus = (int)response.PassFailCode;
            demand.ResetDemandDateTimeUTC = response.DemandResetDateTime;
            demand.DeviceClass = (int)response.DeviceClass;
            demand.DemandResetCount = response.DemandResetCount;
            demand.PreviousResetDemandDateTimeUTC = response.PrevDemandResetDateTime;

            // The summary DemandResult is queued before the per-channel rows. One reset response
            // therefore yields one DemandResult plus one TOUDemandResult per DemandData record.
            DemandResults.Add(demand);
            
            AddTOUDemandResults(advAMR, response.DemandData);
        }

        /// <summary>
        /// This method will create the DemandResult record with the appropriate fields set for the TOU
        /// demand response (it isn't TOU Reset specific).
        /// </summary>
        /// <param name="advAMR">The MeterSessionAdvancedAMR which contained the response</param>
        /// <param name="response">The <see cref="TimeOfUseDemandEnergyReadMeterDataCentronBridgeResponse"/> 
        /// which is being transformed</param>
        private void SetDemandResponseForMeterData(MeterSessionAdvancedAMR advAMR, 
            TimeOfUseDemandEnergyReadMeterDataCentronBridgeResponse response)
        {
            // This path sets neither ReadStatus nor CommandStatus. Both ResetDemandDateTimeUTC and
            // PreviousResetDemandDateTimeUTC are taken from PrevDemandResetDateTime.
            DemandResult demand = new DemandResult();
            SetRouteRecordIndexes(demand, advAMR);
            demand.ResetDemandDateTimeUTC = response.PrevDemandResetDateTime;
            demand.DeviceClass = (int)response.DeviceClass;
            demand.DemandResetCount = response.DemandResetCount;
            demand.PreviousResetDemandDateTimeUTC = response.PrevDemandResetDateTime;

            DemandResults.Add(demand);
        }

        /// <summary>
        /// This method will create the DemandResult record with the appropriate fields set for the Total
        /// demand response.
        /// </summary>
        /// <param name="advAMR">The MeterSessionAdvancedAMR which contained the response</param>
        /// <param name="response">The <see cref="TotalDemandEnergyReadMeterDataCentronBridgeResponse"/> which is being transformed</param>
        private void SetDemandResponseForMeterData(MeterSessionAdvancedAMR advAMR,
            TotalDemandEnergyReadMeterDataCentronBridgeResponse response)
        {
            // This overload maps the total-demand response with the same fields as the TOU
            // overload. The compiler picks between the two by the static type of the response
            // argument.
            DemandResult demand = new DemandResult();
            SetRouteRecordIndexes(demand, advAMR);
            demand.ResetDemandDateTimeUTC = response.PrevDemandResetDateTime;
            demand.DeviceClass = (int)response.DeviceClass;
            demand.DemandResetCount = response.DemandResetCount;
            demand.PreviousResetDemandDateTimeUTC = response.PrevDemandResetDateTime;

            DemandResults.Add(demand);
        }

        /// <summary>
        /// Processes the TotalDemandEnergy Read Response
        /// </summary>
        /// <param name="advAMR">The <see cref="MeterSessionAdvancedAMR"/> describing the query</param>
        /// <param name="totalDemandEnergy">The <see cref="TotalDemandEnergyReadMeterDataCentronBridgeResponse"/> 
        /// containing the response data</param>
        private void ProcessTotalDemandEnergyRead(MeterSessionAdvancedAMR advAMR, 
            TotalDemandEnergyReadMeterDataCentronBridgeResponse totalDemandEnergy)
        {
            // Order is status on advAMR, then one summary DemandResult, then the per-record demand
            // data through AddTotalDemandResults.
            SetResponseValuesAndStatus(advAMR, totalDemandEnergy, (int)totalDemandEnergy.EndpointType, 
                totalDemandEnergy.CollectionTimeUTC, AdvancedAMRCommandIdType.TotalDemandAndEnergy);
            SetDemandResponseForMeterData(advAMR, totalDemandEnergy);

            AddTotalDemandResults(advAMR, totalDemandEnergy.DemandData);
        }

        /// <summary>
        /// Processes the TOUDemandEnergy Read Response
        /// </summary>
        /// <param name="advAMR">The <see cref="MeterSessionAdvancedAMR"/> describing the query</param>
        /// <param name="touDemandEnergy">The <see cref="TimeOfUseDemandEnergyReadMeterDataCentronBridgeResponse"/> 
        /// containing the response data</param>
        private void ProcessTOUDemandEnergyRead(MeterSessionAdvancedAMR advAMR, 
            TimeOfUseDemandEnergyReadMeterDataCentronBridgeResponse touDemandEnergy)
        {
            // Same three-step shape as the total path, but it uses the TimeOfUseDemandAndEnergy
            // command id and the TOU record conversion above.
            SetResponseValuesAndStatus(advAMR, touDemandEnergy, (int)touDemandEnergy.EndpointType, 
                touDemandEnergy.CollectionTimeUTC, AdvancedAMRCommandIdType.TimeOfUseDemandAndEnergy);
            SetDemandResponseForMeterData(advAMR, touDemandEnergy);

            AddTOUDemandResults(advAMR, touDemandEnergy.DemandData);
        }

        /// <summary>
        /// Processes the Register Data Response
        /// </summary>
        /// <param name="advAMR">The <see cref="MeterSessionAdvancedAMR"/> describing the query</param>
        /// <param name="registerData">The <see cref="RegisterReadMeterDataCentronBridgeResponse"/> 
        /// containing the response data</param>
        private void ProcessRegisterDataResponse(MeterSessionAdvancedAMR advAMR, 
            RegisterReadMeterDataCentronBridgeResponse registerData)
        {
            // A register read produces a single RegisterRead row per response, after the request
            // has been stamped with the RegisterRead command id.
            SetResponseValuesAndStatus(advAMR, registerData, (int)registerData.EndpointType, 
                registerData.CollectionTimeUTC, AdvancedAMRCommandIdType.RegisterRead);

            RegisterRead reg = new RegisterRead();
            SetRouteRecordIndexes(reg, advAMR);
            reg.ChoiceConnectCommsFWVersion = registerData.CommunicationsFirmwareVersion;
            // The casts convert the response's values to the property types of RegisterRead,
            // including the count and minute fields further down.
            reg.CoincidentDemandPowerFactor = (ushort)registerData.CoincidentDemandPowerFactor;
            reg.CommsBootloaderFWVersion = registerData.BootLoaderVersion;
            reg.CommsModuleManagerFWVersion = registerData.ModuleManagerVersion;
            reg.DemandConfiguration = registerData.DemandConfigurationsRaw;
            // Energy and load profile configurations are stored as their ToString text, while
            // DemandConfiguration is assigned its raw value directly.
            reg.EnergyConfiguration = registerData.EnergyConfigurationsRaw.ToString();
            reg.LastPowerOutageDateTime = (int)registerData.LastPowerOutageDateTimeRaw;
            reg.LoadProfileConfiguration = registerData.LoadProfileConfigurationsRaw.ToString();
            reg.NumberOfInversionTampers = registerData.InversionTamperCount;
            reg.NumberOfMagneticTampers = registerData.MagneticTamperCount;
            reg.NumberOfMinutesOnBattery = (int)registerData.MinutesOnBattery;
            reg.NumberOfPowerOutages = registerData.PowerOutageCount;
            reg.NumberOfRemovalTampers = registerData.RemovalTamperCount;
            reg.NumberOfResetDemands = registerData.DemandResetCount;
            reg.RegisterFWVersion = registerData.RegisterFirmwareVersion;
            reg.RFLANFWVersion = registerData.RadioFrequencyLANFirmwareVersion;
            reg.RMSAboveHighThresholdCount = (int)registerData.NumberOfRMSAboveHigh;
            reg.RMSBelowLowThresholdCount = (int)registerData.NumberOfRMSBelowLow;
            reg.ServiceSwitchStatus = registerData.ServiceSwitchStatus;
            reg.VoltHourAboveHighThresholdCount = (int)registerData.HighVoltHours;
            reg.VoltHourBelowLowThresholdCount = (int)registerData.LowVoltHours;
            RegisterReads.Add(reg);
        }

        /// <summary>
        /// Processes the TotalEnergy Read Response
        /// </summary>
        /// <param name="advAMR">The <see cref="MeterSessionAdvancedAMR"/> describing the query</param>
        /// <param name="totalEnergy">The <see cref="TotalEnergyReadMeterDataCentronBridgeResponse"/> 
        /// containing the response data</param>
        private void ProcessTotalEnergyRead(MeterSessionAdvancedAMR advAMR, 
            TotalEnergyReadMeterDataCentronBridgeResponse totalEnergy)
        {
            // Energy-only reads create no DemandResult; the only rows added come from
            // AddTotalEnergyResult.
            SetResponseValuesAndStatus(advAMR, totalEnergy, (int)totalEnergy.EndpointType, 
                totalEnergy.CollectionTimeUTC, AdvancedAMRCommandIdType.TotalEnergyUsage);

            AddTotalEnergyResult(advAMR, totalEnergy.EnergyData);
        }

        /// <summary>
        /// Processes the TOUEnergy Read Response
        /// </summary>
        /// <param name="advAMR">The <see cref="MeterSessionAdvancedAMR"/> describing the query</param>
        /// <param name="touEnergy">The <see cref="TimeOfUseEnergyReadMeterDataCentronBridgeResponse"/> 
        /// containing the response data</param>
        private void ProcessTOUEnergyRead(MeterSessionAdvancedAMR advAMR, 
            TimeOfUseEnergyReadMeterDataCentronBridgeResponse touEnergy)
        {
            // The TOU energy variant mirrors the total energy path, with the TimeOfUseEnergyUsage
            // command id and AddTOUEnergyResult.
            SetResponseValuesAndStatus(advAMR, touEnergy, (int)touEnergy.EndpointType, 
                touEnergy.CollectionTimeUTC, AdvancedAMRCommandIdType.TimeOfUseEnergyUsage);

            AddTOUEnergyResult(advAMR, touEnergy.EnergyData);
        }

        /// <summary>
        /// This method will create the BadAuthResponse for an unauthenticated response (TwoWay)
        /// and will add the response (BadAuthResponse) to the <see cref="BadAuthResponses"/>.
        /// </summary>
        /// <param name="advAMR">The MeterSessionAdvancedAMR of the request that caused the response. This
        /// will provide the routeId and the meterSessionId for the BadAuthResponse record.</param>
        /// <param name="secureResponse">The Unauthenticated response for the TwoWay command</param>
        private void ProcessUnAuthenticatedTwoWay(MeterSessionAdvancedAMR advAMR, SecureResponse secureResponse)
        {
            // The sequence number of the original request links the rejected two-way response to
            // the command that was sent.
            BadAuthResponse badAuthResponse = new BadAuthResponse();
            badAuthResponse.RequestSequenceNumber = secureResponse.Request.SeqNum;
            badAuthResponse.ResponseType = BadAuthorizationResponseType.TwoWay;
            SetRouteRecordIndexes(badAuthResponse, advAMR);
            // PacketData is stored as given. When it is null, ResponseDataLength is left at its
            // default instead of being read from a null array.
            badAuthResponse.ResponseData = secureResponse.PacketData;

            if (secureResponse.PacketData != null)
            {
                badAuthResponse.ResponseDataLength = secureResponse.PacketData.Length;
            }

            // The record is queued on BadAuthResponses for later storage by the view model, unlike
            // the SCM path below.
            BadAuthResponses.Add(badAuthResponse);
        }

        /// <summary>
        /// An SCM packet has no advanced AMR request, so the route and session ids come straight
        /// from the model. The record is inserted through the repository immediately instead of
        /// being collected.
        /// </summary>
        private void ProcessUnAuthenticatedSCM(byte[] packetData)
        {
            BadAuthResponse badAuthResponse = new BadAuthResponse();
            badAuthResponse.ResponseType = BadAuthorizationResponseType.SCM;
            badAuthResponse.RouteId = this.Model.RouteId;
            badAuthResponse.MeterSessionId = this.Model.Id;
            badAuthResponse.ResponseData = packetData;

            // A null packet leaves ResponseDataLength at its default, matching the two-way path.
            if (packetData != null)
            {
                badAuthResponse.ResponseDataLength = packetData.Length;
            }

            m_Repository.InsertBadAuthResponse(badAuthResponse);
        }

        private void ProcessSecureResponse(MeterSessionAdvancedAMR advAMR, SecureResponse secureResponse, 
            AdvancedAMRCommandIdType responseCommandType)
        {
            // A secure response always marks the request Valid. The command's own outcome is
            // carried separately in CommandStatusCode and ErrorInfoData.
            advAMR.EndpointTypeResponse = (int)secureResponse.EndpointType;
            // The UTC collection time is converted to local time before it is stored; the valve,
            // pass/fail and unsupported paths do the same.
            advAMR.CollectionDateTimeOffset = secureResponse.CollectionTimeUTC.ToLocalTime();
            advAMR.ResponseCommandType = responseCommandType;
            advAMR.StatusCode = AdvAMRStatusCode.Valid;
            advAMR.CommandStatusCode = secureResponse.PassFailCode;
            advAMR.ErrorInfoData = secureResponse.ErrorInfoData;

            // Checking the level first means the message string is built only when debug logging
            // is active.
            if (Logger.Default.LogLevel == Galrivan.Mobile.Field.CoreApplication.Logging.LogLevel.Debug)
            {
                Logger.Default.Debug("ProcessSecureResponse. Request: " + 
                    secureResponse.Request.CmdType.ToString() + " Command Status: "
                    + secureResponse.PassFailCode.ToString());
            }
        }

        private void ProcessCosemResponse(MeterSessionAdvancedAMR advAMR, CosemResponse cosemResponse)
        {
            // Only CommandData requests update advAMR. Any other COSEM request type leaves the
            // request exactly as it was.
            if (cosemResponse.RequestType == Radio.SRead.CosemRequestType.CommandData)
            {
                advAMR.EndpointTypeResponse = (int)cosemResponse.EndpointType;
                advAMR.CollectionDateTimeOffset = cosemResponse.CollectionTimeUTC.ToLocalTime();
                advAMR.EndpointSubtype = cosemResponse.EndpointSubtype;
                advAMR.ResponseCommandType = AdvancedAMRCommandIdType.PassFail;

                // The data access result is mapped as follows: SecurityFailed gives BadAuth with a
                // Valid command code, ActionFailed gives AuthenticationRequired with NotSupported,
                // and every other result gives None for both.
                if (cosemResponse.DataAccessResult == Radio.SRead.DataAccessResult.SecurityFailed)
                {
                    advAMR.StatusCode = AdvAMRStatusCode.BadAuth;
                    advAMR.CommandStatusCode = Radio.SRead.PassFailErrorCode.Valid;
                }
                else if (cosemResponse.DataAccessResult == Radio.SRead.DataAccessResult.ActionFailed)
                {
                    advAMR.StatusCode = AdvAMRStatusCode.AuthenticationRequired;
                    advAMR.CommandStatusCode = Radio.SRead.PassFailErrorCode.NotSupported;
                }
                else
                {
                    advAMR.StatusCode = AdvAMRStatusCode.None;
                    advAMR.CommandStatusCode = Radio.SRead.PassFailErrorCode.None;
                }
            }
        }

        private void ProcessGGRDValveStatusResponse(MeterSessionAdvancedAMR advAMR, 
            ValveStatus100TGGRDResponse valveResponse, AdvancedAMRCommandIdType responseCommandType)
        {
            // The valve output row gets its route indexes before it is filled, so it is linked to
            // the same request that is stamped below.
            GGRDValveStatusOutput gs = new GGRDValveStatusOutput();
            SetRouteRecordIndexes(gs, advAMR);

            advAMR.EndpointTypeResponse = (int)valveResponse.EndpointType;
            advAMR.CollectionDateTimeOffset = valveResponse.CollectionTimeUTC.ToLocalTime();
            advAMR.ResponseCommandType = responseCommandType;
            // The request is marked Valid using the caller-supplied command type, and
            // LastResponseCode is always set to Valid, whatever the valve reports.
            advAMR.StatusCode = AdvAMRStatusCode.Valid;

            gs.LastResponseCode = Radio.SRead.PassFailErrorCode.Valid;
            gs.ValveStatus = valveResponse.ValveStatus;
            gs.LastActionCommand = valveResponse.LastActionCommand;
            gs.LastCommandDateTime = valveResponse.LastCommandDateTime;

            if (Logger.Default.LogLevel == Galrivan.Mobile.Field.CoreApplication.Logging.LogLevel.Debug)
            {
                Logger.Default.Debug("ProcessSecureResponse. Request: " + 
                    valveResponse.Request.CmdType.ToString() + " ");
            }

            // Valve status rows are queued like the other result collections rather than written
            // to the repository here.
            GGRDValveStatusOutputs.Add(gs);
        }

        private void ProcessPassFailResponse(MeterSessionAdvancedAMR advAMR, PassFailResponse passFailResponse)
        {
            // A pass/fail response leaves StatusCode as None and carries the meter's answer only
            // in CommandStatusCode.
            advAMR.EndpointTypeResponse = (int)passFailResponse.EndpointType;
            advAMR.CollectionDateTimeOffset = passFailResponse.CollectionTimeUTC.ToLocalTime();
            advAMR.ResponseCommandType = AdvancedAMRCommandIdType.PassFail;
            advAMR.StatusCode = AdvAMRStatusCode.None;
            advAMR.CommandStatusCode = passFailResponse.PassFailCode;
            if (Logger.Default.LogLevel == Galrivan.Mobile.Field.CoreApplication.Logging.LogLevel.Debug)
            {
                Logger.Default.Debug("ProcessPassFailResponse. Request: " +
                    passFailResponse.Request.CmdType.ToString() + " Command Status: "
                    + passFailResponse.PassFailCode.ToString());
            }
        }

        /// <summary>
        /// Uses the same Unknown status and NotSupported code that
        /// InternalMarkMeterSessionNotSupported writes for requests that got no answer.
        /// </summary>
        private void ProcessUnsupportedCmdResponse(MeterSessionAdvancedAMR advAMR, 
            UnsupportedCommandResponse errorResponse)
        {
            advAMR.EndpointTypeResponse = (int)errorResponse.EndpointType;
            advAMR.CollectionDateTimeOffset = errorResponse.CollectionTimeUTC.ToLocalTime();
            advAMR.ResponseCommandType = AdvancedAMRCommandIdType.UnsupportedCommand;
            advAMR.StatusCode = AdvAMRStatusCode.Unknown;
            advAMR.CommandStatusCode = Radio.SRead.PassFailErrorCode.NotSupported;
        }

        #region Helpers

        /// <summary>
        /// This method will mark the advAMR requests so that they will be processed by meter and device type 
        /// when it is time to update meter read service configurations.
        /// </summary>
        private void MarkAdvAMRRequestsForRIVAProcessing(RivaMarker markerType)
        {
            // With no AdvancedAMRs collection nothing is marked, and no repository update happens.
            if (AdvancedAMRs != null)
            {
                List<MeterSessionAdvancedAMR> unsupportedReconAAMR = null;
                // For MarkNoneRIVARequests, every unanswered request that is neither
                // reconfiguration type is marked unsupported, and unanswered meter-session
                // reconfiguration requests are marked successful. Plain Reconfiguration_Request
                // entries are untouched in this branch.
                if (markerType == RivaMarker.MarkNoneRIVARequests)
                {
                    unsupportedReconAAMR = AdvancedAMRs
                        .Where(item => item.RequestType != AdvancedAMRRequestTypes.Reconfiguration_Request &&
                        item.RequestType != AdvancedAMRRequestTypes.Meter_Session_Reconfiguration_Request &&
                        item.ResponseCommandType == AdvancedAMRCommandIdType.NoResponse).ToList();

                    List<MeterSessionAdvancedAMR> reconfigAAMR = AdvancedAMRs.Where(item => 
                        item.RequestType == AdvancedAMRRequestTypes.Meter_Session_Reconfiguration_Request  
                        && item.ResponseCommandType == AdvancedAMRCommandIdType.NoResponse)
                        .ToList();

                    // The Any check means a session with no pending meter-session reconfigurations
                    // triggers no success marking and no extra meter session update.
                    if (reconfigAAMR.Any())
                    {
                        InternalMarkReconfigurationSuccess(reconfigAAMR);
                    }
                }
                else if(markerType == RivaMarker.MarkRIvARequests)
                {
                    // For MarkRIvARequests, only unanswered Reconfiguration_Request entries are
                    // selected. Any other marker value leaves the list null, so nothing is marked.
                    unsupportedReconAAMR = AdvancedAMRs
                        .Where(item => item.RequestType == AdvancedAMRRequestTypes.Reconfiguration_Request
                        && item.ResponseCommandType == AdvancedAMRCommandIdType.NoResponse).ToList();
                }

                // The list can be non-null but empty. In that case no request rows change, but the
                // meter session is still saved once by the helper.
                if (unsupportedReconAAMR != null)
                {
                    InternalMarkMeterSessionNotSupported(unsupportedReconAAMR);
                }
            }
        }

        private void InternalMarkReconfigurationSuccess(List<MeterSessionAdvancedAMR> aamrToBeMarked)
        {
            // Each request is stamped and saved individually. Requests that already have a
            // response are never passed in, because callers filter on NoResponse.
            foreach (MeterSessionAdvancedAMR aamr in aamrToBeMarked)
            {
                // LP/RS get Reconfigured
                aamr.ResponseCommandType = AdvancedAMRCommandIdType.AdvancedAMR_Command_Reconfiguration;
                aamr.StatusCode = AdvAMRStatusCode.Valid;
                aamr.CommandStatusCode = Radio.SRead.PassFailErrorCode.Valid;
                // The collection time is the current device time, since no response exists to
                // supply one.
                aamr.CollectionDateTimeOffset = DateTime.Now.ToLocalTime();

                // The NoRead read code and the "QZ" skip code are applied once per request. With
                // several requests the same values are simply set again.
                SetReadCode(ReadCodeType.NoRead);
                SetSkipCode("QZ");

                m_Repository.UpdateMeterSessionAdvancedAMR(aamr);
            }

            // The meter session is saved once, after the loop, so the read and skip codes set
            // above are persisted together.
            m_Repository.UpdateMeterSession(this.Model);
        }

        private void InternalMarkMeterSessionNotSupported(List<MeterSessionAdvancedAMR> aamrToBeMarked)
        {
            foreach (MeterSessionAdvancedAMR aamr in aamrToBeMarked)
            {
                // Not Supported (LP/RS not supported on registers)
                aamr.ResponseCommandType = AdvancedAMRCommandIdType.UnsupportedCommand;
                // Unanswered requests are recorded exactly like an explicit unsupported-command
                // reply: Unknown status with a NotSupported command code.
                aamr.StatusCode = AdvAMRStatusCode.Unknown;
                aamr.CommandStatusCode = Radio.SRead.PassFailErrorCode.NotSupported;
                aamr.CollectionDateTimeOffset = DateTime.Now.ToLocalTime();

                SetReadCode(ReadCodeType.NoRead);
                SetSkipCode("QZ");

                m_Repository.UpdateMeterSessionAdvancedAMR(aamr);
            }

            // The session is saved even when the list was empty, so the MarkNoneRIVARequests path
            // with no matches still issues one update.
            m_Repository.UpdateMeterSession(this.Model);
        }

        #endregion

        /// <summary>
        /// Sets the meter value on the model and notifies that the read was modified.
        /// </summary>
        /// <param name="newValue">The new meter value</param>
        public void UpdateMeterValue(string newValue)
        {
            // The model is changed directly, so the MeterValue change notification must be raised
            // by hand for bindings to refresh. ReadModifiedUpdateMessage then follows.
            this.Model.MeterValue = newValue;
            RaisePropertyChanged(nameof(MeterValue));
            ReadModifiedUpdateMessage();
        }

        /// <summary>
        /// Removes the last digit of the meter value, ignoring '.' and '*' characters.
        /// </summary>
        /// <param name="oldValue">The current meter value</param>
        public string RemoveLastMeterValueCharacter(string oldValue)
        {
            // Example: "12.3*" is stripped to "123", then shortened to "12", and both "12" and the
            // original "12.3*" go to CalculateMeterValue. A null input, or one made only of '.'
            // and '*', passes null as the digits.
            string digits = null;
            if (oldValue != null)
            {
                digits = oldValue.Replace(".", string.Empty).Replace("*", string.Empty);
                digits = digits.Length > 0 ? digits.Substring(0, digits.Length - 1) : null;
            }

            return CalculateMeterValue(oldValue, digits);
        }

        /// <summary>
        /// These auto-properties raise no change notification, so setting them does not by itself
        /// refresh any binding.
        /// </summary>
        public bool MeterValidationInProgress { get; set; }

        public bool PhotoValidationInProgress { get; set; }

        public string CurrentReadForMeterValidation { get; set; }

        public string ReadMethodTranslation
        {
            get
            {
                // A null model or any read method not listed returns an empty string. Radio and
                // WalkBy both display as "Walk-by".
                string translation = string.Empty;
                if (this.Model != null)
                {
                    switch (this.Model.ReadMethod)
                    {
                        case ReadMethod.Keyed:
                            translation = "Keyed";
                            break;
                        case ReadMethod.Optical:
                            translation = "Optical";
                            break;
                        case ReadMethod.Wand:
                            translation = "Wand";
                            break;
                        case ReadMethod.Radio:
                        case ReadMethod.WalkBy:
                            translation = "Walk-by";
                            break;
                        case ReadMethod.FsuRead:
                            translation = "FSU Read";
                            break;
                        case ReadMethod.NoRead:
                            translation = "No Read";
                            break;
                    }
                }

                return translation;
            }
        }

        public bool IsRightToLeft
        {
            get
            {
                bool rightToLeft = false;
                if (this.Model != null)
                {
                    // A Default direction defers to the data collector profile's ReadDirection
                    // setting, which itself falls back to Default. Only RightToLeft counts as
                    // true, and a null model gives false.
                    if (this.Model.ReadDirection == ReadDirection.Default)
                    {
                        rightToLeft = DataCollectorProfileManager.Default.GetProfilePropertyValue<ReadDirection>(
                            ProfilePropertyNames.ReadDirection, ReadDirection.Default) == ReadDirection.RightToLeft;
                    }
                    else
                    {
                        rightToLeft = this.Model.ReadDirection == ReadDirection.RightToLeft;
                    }
                }

                return rightToLeft;
            }
        }
    }
}
