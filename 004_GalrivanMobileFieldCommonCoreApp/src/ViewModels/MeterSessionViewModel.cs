/*
 * Backs the reading screen for one meter session by deriving status flags from the session model
 * and from the two-way AMR requests linked to that session, and by formatting and checking keyed
 * reads. AdvancedAMRs loads those requests lazily on its first read and sets the cached
 * HasAnyPromptedAdvancedAMRs, HasConnectAmr, HasArmConnectAmr and HasDisconnectAmr flags at the
 * same time, so those flags stay false until that property has been read once. Dial and decimal
 * counts come from the model, or from the session's first TOU row in the repository when
 * OverrideOpticalProbeToManual is true. Keyed characters go through AddMeterValueCharacter into
 * CalculateMeterValue, which lays them out against that dial count; IsReadValid checks a read
 * against the same count, and ReadModifiedUpdateMessage broadcasts the current IsReadDirty value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galrivan.Mobile.Common;
using GalaSoft.MvvmLight.Messaging;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Logging;
using Galrivan.Mobile.Field.Common.CoreApplication.AppControllers;
using Galrivan.Mobile.Field.Common.CoreApplication.Events;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Radio.Communication;
using Galrivan.Mobile.Radio.Communication.SRead.Endpoints;
using Galrivan.Mobile.Radio.SRead;

using System.ComponentModel.DataAnnotations;

namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
    public partial class MeterSessionViewModel : ViewModelBase<MeterSession>
    {   
        #region Constants
        /// <summary>
        /// 60000 ms, so one minute between GPS intervals.
        /// </summary>
        public const int GPS_INTERVAL_MILLISECONDS = 60000;
        private const int NEGATIVE_READ_VALUE = -1;
        #endregion

        #region Private Members
        /// <summary>
        /// Used only to fetch MeterSessionTOU rows when the optical probe has been overridden to
        /// manual entry.
        /// </summary>
        private readonly IRepository m_Repository;
        private readonly IAppSettings m_appSetting;
        private readonly IRouteStatisticsManager m_routeStatisticsManager;
        /// <summary>
        /// Holds a value set for re-entry; while it is null or whitespace the CurrentReEntryValue
        /// getter falls back to Placeholder.
        /// </summary>
        private string m_CurrentReEntryValue;
        /// <summary>
        /// Cached deferred query, built once in the AdvancedAMRs getter; null means it has not been
        /// built yet.
        /// </summary>
        private IEnumerable<MeterSessionAdvancedAMR> m_AdvancedAMRs;
        /// <summary>
        /// Backing fields for the lazily created lists below; each stays null until its property is
        /// first read.
        /// </summary>
        private List<BadAuthResponse> m_BadAuthResponses;
        private List<AdvancedAMRRead> m_AdvancedAMRReads;
        private List<LeakSensorOutputReading> m_LeakSensorOutputReadings;
        private List<EndpointEventLog> m_EndpointEventLogs;
        private List<LeakSensorOutput> m_LeakSensorOutputs;
        private List<DemandResult> m_DemandResults;
        private List<TotalDemandResult> m_TotalDemandResults;
        private List<TOUDemandResult> m_TOUDemandResults;
        private List<RegisterRead> m_RegisterReads;
        private List<TotalEnergyRead> m_TotalEnergyReads;
        private List<TOUEnergyRead> m_TOUEnergyReads;
        private List<GGRDValveStatusOutput> m_GGRDValveStatusOutputs;
        #endregion 

        #region Public Members
        public bool IsAutoConnectForDisconnect;
        #endregion

        #region Properties

        public bool IsReadDirty
        {
            get
            {
                // A read counts as dirty only if something has been keyed (MeterValue non-empty)
                // while the session is still in the Missed state; a session already read or
                // skipped is never dirty.
                bool isReadDirty = false;

                if (Model.MeterValue != null)
                {
                    isReadDirty = Model.MeterValue.Length > 0;
                }

                isReadDirty = isReadDirty && IsMSINotProcessed;

                return isReadDirty;
            }
        }

        public bool HasNotProcessedAAMRS
        {
            get
            {
                // All returns true on an empty sequence, so a session with no AMR requests reports
                // true here.
                return AdvancedAMRs.All(aamr => aamr.ResponseCommandType == AdvancedAMRCommandIdType.NoResponse);
            }
        }

        /// <summary>
        /// Indicator to show if the meter has not been processed yet
        /// </summary>
        public bool IsMSINotProcessed
        {
            get
            {
                return Model.ReadCode == ReadCodeType.Missed;
            }
        }

        /// <summary>
        /// Indicator to show if the meter was read as a keyed walk-by
        /// </summary>
        public bool IsKeyedWalkBy
        {
            get
            {
                return Model.ReadCode == ReadCodeType.KeyedWalkBy;
            }
        }
        
        /// <summary>
        /// Indicator to show if the meter is in a skipped state
        /// </summary>
        public bool IsSkipped
        {
            get
            {
                return Model.ReadCode == ReadCodeType.Skipped;
            }
        }

        /// <summary>
        /// Indicator to show the read status of the MSI
        /// </summary>
        public MeterReadStatus ReadStatus
        {
            get
            {
                // Skipped takes precedence; otherwise a session becomes Missed if its read code
                // says so, or if a required AMR is still due, or if a required signed
                // authorization ended InprogressWithErrors. For example, a KeyedWalkBy read with a
                // required MIMO request that has no response still reports Missed.
                MeterReadStatus status = MeterReadStatus.Read;

                if (IsSkipped)
                {
                    status = MeterReadStatus.Skipped;
                }
                else if ((Model.ReadCode == ReadCodeType.Missed) || HasOutstandingRequiredAdvancedAMRs || HasSAWithoutConsumption)
                {
                    status = MeterReadStatus.Missed;
                }
                else
                {
                    status = MeterReadStatus.Read;
                }

                return status;
            }
        }

        /// <summary>
        /// Indicator to show if the meter can be skipped
        /// </summary>
        public bool CanBeSkipped
        {
            get
            {
                return Model.ReadCode == ReadCodeType.Missed || Model.ReadCode == ReadCodeType.Skipped;
            }
        }

        /// <summary>
        /// Read priority checks are methods here while the pass-by check is a property; both
        /// compare Model.ReadPriority only.
        /// </summary>
        public bool IsMustRead()
        {
            return Model.ReadPriority == ReadPriorityType.Must;
        }

        public bool IsForcedRead()
        {
            return Model.ReadPriority == ReadPriorityType.Force;
        }

        public bool IsPassby
        {
            get
            {
                return Model.ReadPriority == ReadPriorityType.PassBy;
            }
        }

        public string ReadPrompt
        {
            get
            {
                return Model.Prompt;
            }
        }

        /// <summary>
        /// Skip code if any
        /// </summary>
        public string SkipReasonMsg
        {
            get
            {
                if (IsSkipped)
                {
                    // Produces "Skipped: " followed by the raw skip code, a space, and the
                    // translated text from AppDataController; any other state yields an empty
                    // string.
                    return "Skipped: " + Model.SkipCode + " " + AppDataController.Instance.TranslateSkipCode(Model.SkipCode);
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Indicator to show if there are required Advanced AMRs - status doesn't matter
        /// Useful for determining if Advanced AMR column should be shown
        /// </summary>
        public bool HasRequiredAdvancedAMR
        {
            get
            {
                // Counts a required request regardless of its type, schedule or response.
                if (AdvancedAMRs == null)
                {
                    return false;
                }

                return AdvancedAMRs.Any(item => item.RequiredFlag);
            }
        }

        /// <summary>
        /// Indicator to show if there are pending required Advanced AMRs
        /// </summary>
        public bool HasOutstandingRequiredAdvancedAMRs
        {
            get
            {
                if (AdvancedAMRs == null)
                {
                    return false;
                }

                // A required request is outstanding when it has no response and is due: MIMO
                // requests are always due, others when RequestedDateTimeUTC is null or not in the
                // future. A required Connect scheduled an hour from now with no response is
                // therefore not outstanding yet.
                return AdvancedAMRs.Any(x => x.RequiredFlag
                                             && (x.RequestType == AdvancedAMRRequestTypes.MIMO //Should be able to capture without a timer
                                                 || (x.RequestedDateTimeUTC == null || x.RequestedDateTimeUTC <= DateTime.UtcNow))
                                             && x.ResponseCommandType == AdvancedAMRCommandIdType.NoResponse);
            }
        }

        public bool HasSAWithoutConsumption
        {
            get
            {
                if (AdvancedAMRs == null)
                {
                    return false;
                }

                // Only required signed-authorization requests whose StatusCode is
                // InprogressWithErrors count here; ReadStatus treats such a session as Missed.
                return AdvancedAMRs.Any(x => x.RequiredFlag &&
                                             x.RequestType == AdvancedAMRRequestTypes.SignedAuthorization &&
                                             x.StatusCode == AdvAMRStatusCode.InprogressWithErrors);
            }
        }

        /// <summary>
        /// Indicator to show if there are pending required Advanced AMRs that have not been skipped
        /// </summary>
        public bool HasOutstandingNonConnectRequiredAdvancedAMRs
        {
            get
            {
                if (AdvancedAMRs == null)
                {
                    return false;
                }

                // Applies the same due and no-response test as HasOutstandingRequiredAdvancedAMRs,
                // limited to requests of this session, and additionally requires that the helper's
                // unread list holds some required request for this session with an empty
                // SkipCodeForPromptedRequest. That last test looks at the unread list as a whole,
                // not at the request x being tested.
                return AdvancedAMRs.Where((item) => item.MeterSessionId == Model.Id).Any((x) =>
                      x.RequiredFlag
                      && (x.RequestType == AdvancedAMRRequestTypes.MIMO //Should be able to capture without a timer
                          || (x.RequestedDateTimeUTC == null || x.RequestedDateTimeUTC <= DateTime.UtcNow))
                      && x.ResponseCommandType == AdvancedAMRCommandIdType.NoResponse && AMRTwoWayHelper.Instance.ActiveUnreadMeterSessionAdvancedAMR.Exists((item) =>
                      item.MeterSessionId == Model.Id && string.IsNullOrEmpty(item.SkipCodeForPromptedRequest) && item.RequiredFlag));
            }
        }

        public bool HasOutstandingPromptedAdvancedAMRs
        {
            get
            {
                if (AdvancedAMRs == null)
                {
                    return false;
                }

                // Prompted means required, not auto-processed, and of type Connect or Disconnect;
                // this variant also demands that no response has arrived, unlike
                // HasPromptedAdvancedAMRs below.
                return AdvancedAMRs.Any(x => x.RequiredFlag
                                             && x.IsAutoProcess == false && x.ResponseCommandType == AdvancedAMRCommandIdType.NoResponse
                                             && (x.RequestType == AdvancedAMRRequestTypes.Connect
                                                 || x.RequestType == AdvancedAMRRequestTypes.Disconnect));
            }
        }

        public bool HasAnyPromptedAdvancedAMRs { get; set; }

        public bool HasPromptedConnect
        {
            get
            {
                if (AdvancedAMRs == null)
                {
                    return false;
                }

                return AdvancedAMRs.Any(x => x.RequiredFlag
                                             && x.IsAutoProcess == false
                                             && x.RequestType == AdvancedAMRRequestTypes.Connect);
            }
        }

        public bool HasPromptedDisconnect
        {
            get
            {
                if (AdvancedAMRs == null)
                {
                    return false;
                }

                return AdvancedAMRs.Any(x => x.RequiredFlag
                                             && x.IsAutoProcess == false
                                             && x.RequestType == AdvancedAMRRequestTypes.Disconnect);
            }
        }

        public bool HasPromptedAdvancedAMRs
        {
            get
            {
                if (AdvancedAMRs == null)
                {
                    return false;
                }

                // Same filter as HasOutstandingPromptedAdvancedAMRs without the response test, so
                // it stays true after the prompted request has been answered.
                return AdvancedAMRs.Any(x => x.RequiredFlag
                                             && x.IsAutoProcess == false
                                             && (x.RequestType == AdvancedAMRRequestTypes.Connect
                                                 || x.RequestType == AdvancedAMRRequestTypes.Disconnect));
            }
        }

        public bool HasOutstandingExtendedAMRs
        {
            get
            {
                if (AdvancedAMRs == null)
                {
                    return false;
                }

                // Covers the four extended request types only; Connect, Disconnect and MIMO
                // requests never make this true.
                return AdvancedAMRs.Any(x => x.RequiredFlag
                                             && x.ResponseCommandType == AdvancedAMRCommandIdType.NoResponse
                                             && (x.RequestType == AdvancedAMRRequestTypes.ExtendedEndpoint
                                                 || x.RequestType == AdvancedAMRRequestTypes.TampersAndStatus
                                                 || x.RequestType == AdvancedAMRRequestTypes.GGRDStatus
                                                 || x.RequestType == AdvancedAMRRequestTypes.SignedAuthorization));
            }
        }

        public bool HasDisconnectAmr { get; set; }

        public bool HasConnectAmr { get; set; }

        public bool HasArmConnectAmr { get; set; }

        /// <summary>
        /// Indicator to show if a tamper occurred
        /// </summary>
        public bool HasTamper
        {
            get
            {
                return Model.HasTamper;
            }
        }

        /// <summary>
        /// Indicator to show if there are any validation failures
        /// </summary>
        public bool HasValidationFailure
        {
            get
            {
                return Model.CurrentValidationFailureCount > 0;
            }
        }

        public bool HasFailedReadCondition
        {
            get { return Model.ReadCondition != ReadConditionType.None; }
        }

        public bool HasTroubleMessage
        {
            get { return !String.IsNullOrWhiteSpace(Model.TroubleMessage); }
        }

        public bool HasTroubleCode
        {
            get
            {
                // True when any of the six trouble code slots holds a non-empty string; unlike
                // HasTroubleMessage, a whitespace-only code counts as present.
                return !String.IsNullOrEmpty(Model.TroubleCode1) || !String.IsNullOrEmpty(Model.TroubleCode2)
                       || !String.IsNullOrEmpty(Model.TroubleCode3) || !String.IsNullOrEmpty(Model.TroubleCode4)
                       || !String.IsNullOrEmpty(Model.TroubleCode5) || !String.IsNullOrEmpty(Model.TroubleCode6);
            }
        }

        /// <summary>
        /// Indicator to show if a required Advanced AMR failed
        /// </summary>
        public bool HasAnyFailedRequiredAamr
        {
            get
            {
                // A required request counts as failed only after a response has arrived (type
                // other than NoResponse) whose CommandStatusCode is not Success; unanswered
                // requests are not failures.
                return AdvancedAMRs != null &&
                       AdvancedAMRs.Any(
                           x =>
                               x.RequiredFlag &&
                               x.ResponseCommandType != AdvancedAMRCommandIdType.NoResponse &&
                               x.CommandStatusCode != PassFailErrorCode.Success);
            }
        }

        #endregion

        #region Constructor
        public MeterSessionViewModel(IMobileNavigationService navigationService, IRepository repository, IAppSettings appSetting, ITelemetryManager telemetryManager, IDialogs dialogs, MeterSession initialOrder, IRouteStatisticsManager routeStatisticsManager)
            : base(navigationService, telemetryManager, dialogs, initialOrder)
        {
            // The repository must be set for manual-override sessions, since Placeholder,
            // CalculateMeterValue and IsReadValid query it for the TOU row.
            m_Repository = repository;
            m_appSetting = appSetting;
            m_routeStatisticsManager = routeStatisticsManager;      
        }
        #endregion                            

        #region MeterSession
             
        /// <summary>
        /// Gets the placeholder formatted string for the meter
        /// </summary>
        public string Placeholder
        {
            get
            {
                string placeholder = string.Empty;

                // Builds one '*' per whole-number dial, then a '.' and one '*' per decimal. With 6
                // dials and 2 decimals this gives "****.**"; with 0 decimals there is no radix
                // point. Returns empty when Model is null.
                if (Model != null)
                {
                    // Manual override takes the layout from the first TOU row; at least one row
                    // must exist for this session, because FirstOrDefault returns null otherwise.
                    if (Model.OverrideOpticalProbeToManual == true)
                    {
                        MeterSessionTOU meterSessionTOU = m_Repository.GetMeterSessionTOUsByMeterSessionId(Model.Id).FirstOrDefault();

                        // PadLeft throws ArgumentOutOfRangeException when NumberDecimals exceeds
                        // NumberDials, so the layout must keep decimals no greater than dials.
                        placeholder = placeholder.PadLeft(meterSessionTOU.NumberDials - meterSessionTOU.NumberDecimals,
                            '*');

                        if (meterSessionTOU.NumberDecimals > 0)
                        {
                            placeholder = placeholder + "." + string.Empty.PadLeft(meterSessionTOU.NumberDecimals, '*');
                        }
                    }
                    else
                    {
                        placeholder = placeholder.PadLeft(Model.NumberDials - Model.NumberDecimals, '*');
                        if (Model.NumberDecimals > 0)
                        {
                            placeholder = placeholder + "." + string.Empty.PadLeft(Model.NumberDecimals, '*');
                        }
                    }
                }

                return placeholder;
            }
        }

        /// <summary>
        /// On a re-entry read, show the previous read in the reentry box when the reentry button is pressed
        /// otherwise show the place holder
        /// </summary>
        public string CurrentReEntryValue
        {
            get
            {
                // A re-entry value set here wins over the empty mask; clearing it to whitespace
                // shows the mask again.
                if (!string.IsNullOrWhiteSpace(m_CurrentReEntryValue))
                    return m_CurrentReEntryValue;

                return Placeholder;
            }

            set
            {
                Set(ref m_CurrentReEntryValue, value, false, nameof(CurrentReEntryValue));
            }
        }

        /// <summary>
        /// Indicates if this is a re-entry read
        /// </summary>
        public bool IsReEntry { get; set; }

        /// <summary>
        /// Gets the meter value formatted using the meter formatting
        /// </summary>
        public string MeterValue
        {
            get
            {
                // Starts from the mask so the view always has something to display; a blank model
                // value keeps the mask, e.g. "****.**".
                string meterValue = Placeholder;
                if (Model != null)
                {
                    if (!string.IsNullOrWhiteSpace(Model.MeterValue))
                    {
                        meterValue = Model.MeterValue;
                    }
                }

                return meterValue;
            }
        }
        #endregion

        #region Meter Session Advanced AMRs
        public IEnumerable<MeterSessionAdvancedAMR> AdvancedAMRs
        {
            get
            {
                // Built on first read only; the Where is deferred, so each later enumeration
                // re-runs the filter over the sequence captured here, while the flags below are
                // computed just once at this point.
                if (m_AdvancedAMRs == null)
                {
                    m_AdvancedAMRs =
                        AMRTwoWayHelper.Instance.AllActiveMeterSessionAdvancedAMR.Where(
                            item => item.MeterSessionId == Model.Id);

                    //Set to see if any contingency reads were done
                    if (m_AdvancedAMRs.Any(x => x.RequestType == AdvancedAMRRequestTypes.SignedAuthorization))
                        HasAnyContingencyReads = true;

                    // A required signed authorization alone makes the session count as having
                    // prompted AMRs; otherwise the usual prompted test (required, manual, Connect
                    // or Disconnect) decides.
                    if (m_AdvancedAMRs.Any(x => x.RequiredFlag
                         && x.RequestType == AdvancedAMRRequestTypes.SignedAuthorization))
                        HasAnyPromptedAdvancedAMRs = true;
                    else
                    {
                        HasAnyPromptedAdvancedAMRs = m_AdvancedAMRs.Any(x =>
                                                x.RequiredFlag
                                            && x.IsAutoProcess == false
                                            && (x.RequestType == AdvancedAMRRequestTypes.Connect
                                                || x.RequestType == AdvancedAMRRequestTypes.Disconnect));
                    }

                    // HasConnectAmr matches HasPromptedConnect at this moment but is a snapshot,
                    // whereas HasPromptedConnect re-evaluates on every read.
                    HasConnectAmr = m_AdvancedAMRs.Any(x =>
                                x.RequiredFlag
                            && x.IsAutoProcess == false
                            && x.RequestType == AdvancedAMRRequestTypes.Connect);

                    // Arm requests are required Connect requests flagged IsArmServiceSwitch,
                    // whether auto-processed or not.
                    HasArmConnectAmr = m_AdvancedAMRs.Any(x =>
                                x.RequiredFlag
                            && x.RequestType == AdvancedAMRRequestTypes.Connect 
                            && x.IsArmServiceSwitch);

                    // Unlike HasConnectAmr, this ignores IsAutoProcess, so an auto-processed
                    // required Disconnect also sets it.
                    HasDisconnectAmr = m_AdvancedAMRs.Any(x =>
                                x.RequiredFlag
                            && x.RequestType == AdvancedAMRRequestTypes.Disconnect);
                }

                return m_AdvancedAMRs;
            }
        }

        private bool HasAnyContingencyReads { get; set; }

        #endregion

        #region Protected
        /// <summary>
        /// Each of these list properties creates an empty list on first read and returns the same
        /// instance afterwards, so callers can add to the result without a null check.
        /// </summary>
        private List<BadAuthResponse> BadAuthResponses
        {
            get
            {
                if (m_BadAuthResponses == null)
                {
                    m_BadAuthResponses = new List<BadAuthResponse>();
                }
                return m_BadAuthResponses;
            }
        }

        /// <summary>
        /// Public so callers can fill the list directly; entries persist for the life of this view
        /// model.
        /// </summary>
        public List<AdvancedAMRRead> AdvancedAMRReads
        {
            get
            {
                if (m_AdvancedAMRReads == null)
                {
                    m_AdvancedAMRReads = new List<AdvancedAMRRead>();
                }
                return m_AdvancedAMRReads;
            }
        }

        public List<LeakSensorOutputReading> LeakSensorOutputReadings
        {
            get
            {
                if (m_LeakSensorOutputReadings == null)
                {
                    m_LeakSensorOutputReadings = new List<LeakSensorOutputReading>();
                }
                return m_LeakSensorOutputReadings;
            }
        }

        private List<EndpointEventLog> EndpointEventLogs
        {
            get
            {
                if (m_EndpointEventLogs == null)
                {
                    m_EndpointEventLogs = new List<EndpointEventLog>();
                }
                return m_EndpointEventLogs;
            }
        }

        private List<LeakSensorOutput> LeakSensorOutputs
        {
            get
            {
                if (m_LeakSensorOutputs == null)
                {
                    m_LeakSensorOutputs = new List<LeakSensorOutput>();
                }
                return m_LeakSensorOutputs;
            }
        }

        private List<DemandResult> DemandResults
        {
            get
            {
                if (m_DemandResults == null)
                {
                    m_DemandResults = new List<DemandResult>();
                }
                return m_DemandResults;
            }
        }

        private List<TotalDemandResult> TotalDemandResults
        {
            get
            {
                if (m_TotalDemandResults == null)
                {
                    m_TotalDemandResults = new List<TotalDemandResult>();
                }
                return m_TotalDemandResults;
            }
        }

        private List<TOUDemandResult> TOUDemandResults
        {
            get
            {
                if (m_TOUDemandResults == null)
                {
                    m_TOUDemandResults = new List<TOUDemandResult>();
                }
                return m_TOUDemandResults;
            }
        }

        private List<RegisterRead> RegisterReads
        {
            get
            {
                if (m_RegisterReads == null)
                {
                    m_RegisterReads = new List<RegisterRead>();
                }
                return m_RegisterReads;
            }
        }

        private List<TotalEnergyRead> TotalEnergyReads
        {
            get
            {
                if (m_TotalEnergyReads == null)
                {
                    m_TotalEnergyReads = new List<TotalEnergyRead>();
                }
                return m_TotalEnergyReads;
            }
        }

        private List<TOUEnergyRead> TOUEnergyReads
        {
            get
            {
                if (m_TOUEnergyReads == null)
                {
                    m_TOUEnergyReads = new List<TOUEnergyRead>();
                }
                return m_TOUEnergyReads;
            }
        }

        private List<GGRDValveStatusOutput> GGRDValveStatusOutputs
        {
            get
            {
                if (m_GGRDValveStatusOutputs == null)
                {
                    m_GGRDValveStatusOutputs = new List<GGRDValveStatusOutput>();
                }
                return m_GGRDValveStatusOutputs;
            }
        }

        /// <summary>
        /// Used to retrieve the read without the custom format and the radix point
        /// </summary>
        /// <returns></returns>
        private string UnformattedRead()
        {
            // Strips the mask characters and radix point, e.g. "**12.34" becomes "1234".
            // Model.MeterValue must not be null.
            return Model.MeterValue.Replace("*", string.Empty).Replace(".", string.Empty);
        }

        /// <summary>
        /// Converts the byte to a 16-character binary string and tests the character at index
        /// bitPosition + 1, which corresponds to bit weight 2 to the power of (14 - bitPosition).
        /// For example, CheckBitSet(128, 7) reads "0000000010000000" at index 8 and returns true. A
        /// bitPosition above 14 indexes past the string and throws.
        /// </summary>
        public bool CheckBitSet(byte tamperCount, int bitPosition)
        {
            var result = false;
            string binarycode = Convert.ToString(tamperCount, 2).PadLeft(16, '0');

            if (binarycode[bitPosition + 1] == '1')
            {
                result = true;
            }


            return result;

        }


        public bool IsNotifyFailedAAMR
        {
            get
            {
                var result = false;
                // Requires skip code "QF" and the bit of weight 128 in the low byte of Tamper1;
                // the cast to byte discards any higher bits of Tamper1.
                if (Model.SkipCode == "QF" && CheckBitSet((byte)Model.Tamper1, 7))
                {
                    result = true;
                }


                return result;

            }
        }
        #endregion

        #region Configuration Methods
        /// <summary>
        /// Adds a meter value character to the end of the existing value
        /// </summary>
        /// <param name="oldValue">Existing read value</param>
        /// <param name="newchar">New meter character to be added</param>
        /// <returns>Meter value with restricitions for dials, decimals, and position</returns>
        public string AddMeterValueCharacter(string oldValue, string newchar)
        {
            // Appending the character to the formatted old value is enough, because
            // CalculateMeterValue strips '*' and '.' from both strings before comparing their
            // lengths.
            return CalculateMeterValue(oldValue,
                                            oldValue + newchar);
        }

        /// <summary>
        /// This method takes the entered data and calculates out all the delimiter chars
        /// based on the data configuration from the Route Load
        /// </summary>
        /// <param name="oldValue">The previous value</param>
        /// <param name="newValue">The value that needs to be formatted</param>
        /// <returns></returns>
        private string CalculateMeterValue(string oldValue, string newValue)
        {
            // Chooses the dial layout the same way Placeholder does, so masks and entered values
            // line up.
            int numDials = 0;
            int numDecimals = 0;

            // Use MSITOU if optical probe was overriden
            if (Model.OverrideOpticalProbeToManual == true)
            {
                MeterSessionTOU meterSessionTOU = m_Repository.GetMeterSessionTOUsByMeterSessionId(Model.Id).FirstOrDefault();
                numDials = meterSessionTOU.NumberDials;
                numDecimals = meterSessionTOU.NumberDecimals;
            }
            else // Otherwise use standard NumberOfDials and NumberOfDecimals
            {
                numDials = Model.NumberDials;
                numDecimals = Model.NumberDecimals;
            }

            // Both strings are reduced to bare digits so length comparisons reflect keyed
            // characters only; either may be null and then stays null.
            newValue = newValue?.Replace(".", string.Empty).Replace("*", string.Empty);

            oldValue = oldValue?.Replace(".", string.Empty).Replace("*", string.Empty);

            string workString = newValue;

            // More digits than dials rejects the keystroke: notification output is stopped and the
            // previous digits are kept, then only the radix point is re-inserted below. With 4
            // dials and 2 decimals, old "12.34" plus "5" returns "12.34".
            if (!string.IsNullOrEmpty(workString) && workString.Length > numDials)
            {
                NotificationHelper.Stop();

                workString = oldValue;
            }
            else
            {
                // Right-to-left entry treats the display like a calculator: new digits enter at
                // the left of the existing ones and deletions remove the leftmost digit.
                if (IsRightToLeft)
                {
                    // Is adding 
                    if (!string.IsNullOrEmpty(newValue) & !string.IsNullOrEmpty(oldValue))
                    {
                        // Growth prepends the newest character to the old digits: old "12" and new
                        // "123" give "312", which after padding and the radix point shows
                        // "***3.12" for 6 dials and 2 decimals. Shrinking drops the first
                        // character of the old digits instead.
                        if (newValue.Length > oldValue.Length)
                        {
                            workString = newValue.ToCharArray().Last() + oldValue;
                        }
                        // Is Removing need to shift
                        else if (newValue.Length < oldValue.Length)
                        {
                            // Shift is when the edit box grows smaller
                            workString = oldValue.Substring(1);
                        }
                    }
                }
                else
                {
                    // Left-to-right deletion drops the last old digit; when the value grows,
                    // newValue is already the old digits plus the new one and is used as-is.
                    if (!string.IsNullOrEmpty(newValue) & !string.IsNullOrEmpty(oldValue))
                    {
                        // Is Removing need to shift
                        if (newValue.Length < oldValue.Length)
                        {
                            // Shift is when the edit box grows smaller
                            workString = oldValue.Substring(0, oldValue.Length - 1);
                        }
                    }

                    if (!string.IsNullOrEmpty(workString))
                    {
                        // Fills the remaining dials with '*' on the right, e.g. "123" becomes
                        // "123***" for 6 dials.
                        workString = workString.PadRight(numDials, '*');
                    }
                }

                // Right-to-left values are padded on the left instead, e.g. "312" becomes
                // "***312".
                if (IsRightToLeft && !string.IsNullOrEmpty(workString))
                {
                    workString = workString.PadLeft(numDials, '*');
                }
            }

            // A null or empty result is returned without mask or radix point, so clearing the last
            // digit yields an empty value rather than the placeholder.
            if (!string.IsNullOrEmpty(workString))
            {
                // Insert the radix point if needed
                if (numDecimals > 0)
                {
                    string temp = workString;
                    // The '.' goes before the last numDecimals characters: "123***" with 2
                    // decimals becomes "123*.**". A string shorter than numDecimals is left
                    // without a radix point.
                    if (temp.Length >= numDecimals)
                    {
                        workString = temp.Insert(temp.Length - numDecimals, ".");
                    }
                }
            }

            return workString;
        }

        private byte? GetExtendedEndpointTypeEndpoint(ChoiceConnectEndpoint endpointRead)
        {
            byte? messageType = null;
            // Endpoints that do not implement ISupportExtendedTypes yield null rather than a
            // default type.
            if (endpointRead is ISupportExtendedTypes)
            {
                messageType = ((ISupportExtendedTypes)endpointRead).ExtendedType;
            }
            return messageType;
        }
        #endregion

        #region Helpers
        private void ReadModifiedUpdateMessage()
        {
            ReadValueChangedEvent message = new ReadValueChangedEvent();
            message.IsReadDirty = IsReadDirty;
            // Sent through the MVVM Light default messenger, so every recipient registered for
            // ReadValueChangedEvent gets the current dirty flag.
            Messenger.Default.Send(message);
        }

        private bool IsReadValid(string read)
        {
            bool isValidRead = true;
            // Only sessions still in the Missed state are checked; a null read, an empty read, or
            // a session already read or skipped is always valid.
            if (IsMSINotProcessed && read != null)
            {
                if (read == string.Empty)
                {
                    isValidRead = true;
                }
                else
                {
                    int numRequiredDials = 0;

                    // Uses the same TOU-row override as Placeholder; the session must have at
                    // least one TOU row when the override is set.
                    if (Model.OverrideOpticalProbeToManual == true)
                    {
                        numRequiredDials =
                            m_Repository.GetMeterSessionTOUsByMeterSessionId(Model.Id).FirstOrDefault().NumberDials;
                    }
                    else
                    {
                        numRequiredDials = Model.NumberDials;
                    }

                    // Mask characters and the radix point are stripped before counting, so a
                    // partly keyed value fails: with 5 dials, "12*.4*" leaves "124", three digits,
                    // and is invalid.
                    if (read.Replace(".", string.Empty).Replace("*", string.Empty).Length != numRequiredDials)
                    {
                        isValidRead = false;
                    }
                }
            }

            return isValidRead;
        }
        #endregion
    }
}
