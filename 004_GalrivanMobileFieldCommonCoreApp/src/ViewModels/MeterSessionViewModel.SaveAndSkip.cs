/*
 * Records the outcome of a read on the MeterSession model: saving, skipping, stamping read and
 * skip codes, clearing a read, validating an entered value, capturing GPS and showing alert
 * dialogs. Skip and SkipTamperMeter both run ApplyReadStatistics before stamping the collector
 * device, user and time onto the model, and ForceSkipReading then persists that result. ClearRead
 * undoes a read by routing through SetReadCode(Missed) and blanking almost every read field.
 * Validate only calls the read validator while the session is still Missed and holds a value. The
 * alert methods build one text block from the model's read condition, tampers and, in one variant,
 * the connect or disconnect command status.
 */
namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
    using Galrivan.Mobile.Common.Data;
    using Interfaces;
    using System;
    using System.Threading.Tasks;
    using Xamarin.Forms;
    using Galrivan.Mobile.Field.Common.CoreApplication.AppControllers;
    using Galrivan.Mobile.Field.Common.Core.Logging;
    using System.Collections.ObjectModel;
    using Galrivan.Mobile.Common.Enumerations;
    using System.Linq;
    using Helpers;
    using Properties;
    using Galrivan.Mobile.Field.Common.CoreApplication.Services.Geolocation;
    using Galrivan.Mobile.Radio.SRead;

    /// <summary>
    /// ViewModel responsible for all work on the MeterSession object
    /// </summary>
    public partial class MeterSessionViewModel : ViewModelBase<MeterSession>
    {
        #region Fields  
        private enum RivaMarker
        {
            MarkRIVARequests,
            MarkNoneRIVARequests
        };
        #endregion

        #region Public Methods

        /// <summary>
        /// Saves this instance.
        /// </summary>
        public void Save()
        {
            // A value containing '*' is never persisted; a null model or null meter value makes
            // the comparison false, so that case takes the else branch and saves.
            if (this.Model?.MeterValue?.Contains("*") == true)
            {
                // The meter is looked up only to put its number into the alert text.
                string mtrNumber = m_Repository.GetMeterByMeterId(Model.MeterId).MeterNumber;

                // AlertAsync is not awaited, so the read is cleared while the dialog may still be
                // open, and nothing is saved in this branch.
                this.Dialogs.AlertAsync(string.Format(Resources.MeterSessionViewModel_FailedToSaveMeterSession, mtrNumber), Resources.Error, "Ok");
                //Clear the read
                this.Model.ReadCode = ReadCodeType.Missed;
                // ReadCode is set to Missed just before, so ClearRead sees a Missed session and
                // does not increment ReadClearCount for this rejected value.
                this.ClearRead();
            }
            else
            {
                // The model is written to the repository only when the entered value has no '*'.
                m_Repository.UpdateMeterSession(this.Model);                
            }
        }

        /// <summary>
        /// Applies the read statistics.
        /// </summary>
        public void ApplyReadStatistics()
        {
            // A ReadOrder of 0 means no position has been assigned yet, so a session gets its
            // route order once and keeps it on later calls.
            if (this.Model.ReadOrder == 0)
            {
                this.Model.ReadOrder = this.m_routeStatisticsManager.NextReadOrderValue(this.Model.RouteId);
            }
            // Elapsed time accumulates on every call: an existing 00:00:10 plus a marked 00:00:05
            // gives 00:00:15, so calling this twice for one action counts the time twice.
            this.Model.ElapsedTime += this.m_routeStatisticsManager.MarkedElapsedTime;
        }

        /// <summary>
        /// Skips the meter with the indicated skip code
        /// </summary>
        /// <param name="skipCode">The skip code.</param>
        public void Skip(string skipCode)
        {
            // The null fallback only protects the log text; the steps below dereference Model.
            Logger.Default.Info("Skipped meter session " + (this.Model?.Id ?? "null"), null);

            // Statistics are applied before the codes so the read order and elapsed time are set
            // on the same model that is then stamped as skipped.
            this.ApplyReadStatistics();
            // SetReadCode stamps collector, user and time and raises ReadStatus; SetSkipCode then
            // stamps them again and raises SkipCode.
            this.SetReadCode(ReadCodeType.Skipped);
            this.SetSkipCode(skipCode);
        }

        /// <summary>
        /// Skips meter session for electric meter with tamper
        /// </summary>
        /// <param name="skipCode">The skip code.</param>
        public void SkipTamperMeter(string skipCode)
        {
            // Unlike Skip, the stamping below is done inline and only SkipCode is raised, so
            // bindings on ReadStatus are not notified by this path.
            Logger.Default.Info("Skipped meter session " + (this.Model?.Id ?? "null") + " for electric meter with tamper", null);

            this.ApplyReadStatistics();
            Model.DataCollectorID = m_appSetting.DeviceId;
            Model.DataCollectorUserID = m_appSetting.UserName;
            Model.ReadDateTime = DateTimeOffset.Now;
            Model.ReadCode = ReadCodeType.Skipped;
            Model.SkipCode = skipCode;
            RaisePropertyChanged("SkipCode");
        }

        /// <summary>
        /// Forces the skip reading.
        /// </summary>
        /// <param name="skipCode">The skip code.</param>
        public void ForceSkipReading(string skipCode)
        {
            // Persists directly after skipping, without going through Save and its '*' check.
            this.Skip(skipCode);
            this.m_Repository.UpdateMeterSession(this.Model);


        }

        /// <summary>
        /// Applies the trouble codes.
        /// </summary>
        /// <param name="codes">The codes.</param>
        public void ApplyTroubleCodes(Collection<string> codes, string message)
        {
            // x is the position of the current code: the first six codes fill TroubleCode1 to
            // TroubleCode6 in order, any further codes are ignored, and with fewer codes the
            // remaining fields keep their earlier values (three codes leave TroubleCode4 to
            // TroubleCode6 unchanged).
            int x = 0;
            //apply the message
            this.Model.TroubleMessage = message;

            //apply the codes
            foreach (var code in codes)
            {
                if (x == 0)
                {
                    this.Model.TroubleCode1 = code;
                }

                if (x == 1)
                {
                    this.Model.TroubleCode2 = code;
                }

                if (x == 2)
                {
                    this.Model.TroubleCode3 = code;
                }

                if (x == 3)
                {
                    this.Model.TroubleCode4 = code;
                }

                if (x == 4)
                {
                    this.Model.TroubleCode5 = code;
                }

                if (x == 5)
                {
                    this.Model.TroubleCode6 = code;
                }
                x++;
            }
        }

        /// <summary>
        /// Sets the read code.
        /// </summary>
        /// <param name="readCode">The read code.</param>
        public void SetReadCode(ReadCodeType readCode)
        {
            // A Missed code leaves the collector fields and time untouched; ClearRead blanks them
            // itself after calling this.
            if (readCode != ReadCodeType.Missed)
            {
                Model.DataCollectorID = m_appSetting.DeviceId;
                Model.DataCollectorUserID = m_appSetting.UserName;
                Model.ReadDateTime = DateTimeOffset.Now;
            }
            Model.ReadCode = readCode;
            RaisePropertyChanged("ReadStatus");
        }

        /// <summary>
        /// Sets the read code.
        /// </summary>
        /// <param name="readCode">The read code.</param>
        /// <param name="radioReadStatus">The radio read status.</param>
        /// <param name="collectionTime">The collection time.</param>
        public void SetReadCode(ReadCodeType readCode, RFReadStatus radioReadStatus, DateTime collectionTime)
        {
            // The radio overload takes its time from the collection time rather than the clock,
            // and raises no property change.
            Model.DataCollectorID = m_appSetting.DeviceId;
            Model.DataCollectorUserID = m_appSetting.UserName;
            // ToLocalTime treats a DateTime of Unspecified kind as UTC and leaves a Local one
            // unchanged.
            Model.ReadDateTime = collectionTime.ToLocalTime();
            Model.ReadCode = readCode;
            Model.RFReadStatus = radioReadStatus;
        }

        /// <summary>
        /// Sets the skip code.
        /// </summary>
        /// <param name="skipCode">The skip code.</param>
        public void SetSkipCode(string skipCode)
        {
            // Only the skip code and its stamp are set here; the read code stays whatever it was,
            // so callers set Skipped separately.
            Model.DataCollectorID = m_appSetting.DeviceId;
            Model.DataCollectorUserID = m_appSetting.UserName;
            Model.ReadDateTime = DateTimeOffset.Now;
            Model.SkipCode = skipCode;
            RaisePropertyChanged("SkipCode");
        }

        /// <summary>
        /// Sets the GPS location
        /// </summary>        
        public void SetGPSLocation(ICurrentLocationManager currentLocationManager)
        {           
            // The handheld parameter defaults to false, so GPS is captured only when it is
            // explicitly enabled.
            bool gpsLoggingEnabled = AppDataController.Instance.GetHandheldParameterValue<bool>(DataCollectorParameterNames.GPSLoggingEnabled, false);

            Logger.Default.Debug($"SetGPSLocation: enableGPSLogging={gpsLoggingEnabled}", null);

            if (gpsLoggingEnabled)
            {
                Position currentPosition = null;

                // The location manager is asked with a 60-second timeout; a null result leaves any
                // earlier latitude and longitude on the model as they were.
                currentPosition = currentLocationManager.GetCurrentPosition(TimeSpan.FromSeconds(60));
                if (currentPosition == null)
                {
                    Logger.Default.Debug("SetGPSLocation: No CurrentPosition available", null);
                    return;
                }

                this.Model.ReadLatitude = currentPosition.Latitude;
                this.Model.ReadLongitude = currentPosition.Longitude;

                Logger.Default.Debug($"SetGPSLocation: Latitude: {currentPosition.Latitude} Longitude: {currentPosition.Longitude}", null);
            }
        }

        /// <summary>
        /// Clears the read.
        /// </summary>
        public void ClearRead()
        {
            // ReadClearCount counts only clears of a read that was taken or skipped; clearing a
            // session already Missed does not add to it.
            if (this.Model.ReadCode != ReadCodeType.Missed)
            {
                Model.ReadClearCount++;
            }

            // The re-entry value and flag are reset along with the model so a later entry starts a
            // fresh first entry.
            this.CurrentReEntryValue = string.Empty;
            // This sets the code to Missed without stamping; the time, collector and user are then
            // blanked explicitly below.
            this.SetReadCode(ReadCodeType.Missed);
            this.IsReEntry = false;
            Model.MeterValue = string.Empty;
            Model.RawRead = string.Empty;
            Model.ReadDateTime = null;
            Model.CurrentValidationFailureCount = 0;
            Model.ReadCondition = ReadConditionType.None;
            Model.SkipCode = string.Empty;
            Model.TroubleMessage = string.Empty;
            Model.TroubleCode1 = string.Empty;
            Model.TroubleCode2 = string.Empty;
            Model.TroubleCode3 = string.Empty;
            Model.TroubleCode4 = string.Empty;
            Model.TroubleCode5 = string.Empty;
            Model.TroubleCode6 = string.Empty;
            Model.DataCollectorID = "";
            Model.DataCollectorUserID = "";
            Model.UsedSpecCharOnMtrNumVerify = false;
            Model.ReadLatitude = null;
            Model.ReadLongitude = null;
            Model.ChangedWandDeviceId = string.Empty;
            Model.ManualPromptFlag = false;

            // For faceplate reads on change-meter sessions, the stored optical reads are re-tagged
            // with "ANY" and written back, so their TIM name is no longer the one set before the
            // clear.
            if (Model.ReadMethod == ReadMethod.FacePlateRead)
            {
                if (Model.IsChangeMeterSessionDataAdd || Model.IsChangeMeterSessionDataUpdate)
                {

                    var opticalReads = m_Repository.GetOpticalReadsByMeterSessionId(Model.Id);
                    foreach (var opticalRead in opticalReads)
                    {
                        opticalRead.TIMName = "ANY";
                    }
                    m_Repository.UpdateOpticalReads(opticalReads);

                }
            }

            //Elapsed Time is reset to 0 when it counts only for reads taken OK
            if(AppDataController.Instance.GetHandheldParameterValue<bool>(DataCollectorParameterNames.ElapsedTimeFromOnlyTakenReadOK,false))
            {
                // Elapsed time is zeroed only when the parameter says it counts solely for reads
                // taken OK; otherwise the accumulated time survives the clear.
                Model.ElapsedTime = new TimeSpan(0, 0, 0);
            }

            // Only the first KiTBadAuth response for this session is deleted; any further ones
            // remain.
            var responseToClear = m_Repository.GetBadAuthSCMResponse(Model.Id, BadAuthorizationResponseType.KiTBadAuth).FirstOrDefault();
            if (responseToClear != null)
            {
                m_Repository.DeleteBadAuthResponse(responseToClear);
            }
            
        }

        /// <summary>
        /// Validates the read.
        /// </summary>
        /// <returns></returns>
        public bool Validate()
        {
            // The result is false when the meter value is empty or the read code is not Missed;
            // true means validation was reached, not that the read passed it.
            bool returnValue = true;
            var readCondition = ReadConditionType.None;
            if (!string.IsNullOrEmpty(this.Model.MeterValue))
            {
                if (this.Model.ReadCode == ReadCodeType.Missed)
                {
                    var meter = m_Repository.GetMeterByMeterId(this.Model.MeterId);

                    //If UnformattedRead() is Empty, the read condition is not determined
                    if (!string.IsNullOrEmpty(this.UnformattedRead()))
                    {
                        // A missing meter or a new-service meter keeps the condition at None, yet
                        // the value still goes through ValidateRead with that meter.
                        if (meter != null && !meter.NewServiceFlag)
                        {
                            //Determine read condition
                            readCondition = ReadValidator.GetReadConditionType(meter, Model, Convert.ToInt64(this.UnformattedRead()));
                        }

                        //Determine read validity
                        ReadValidator.ValidateRead(meter, Model, readCondition);

                        // The computed condition is stored even when it stays None, replacing
                        // whatever condition the model held.
                        this.Model.ReadCondition = readCondition;
                    }
                }
                else
                {
                    returnValue = false;
                }
            }
            else
            {
                returnValue = false;
            }

            return returnValue;
        }

        /// <summary>
        /// Shows the validation message.
        /// </summary>
        /// <param name="validationMessage">The validation message.</param>
        public async Task ShowValidationMessage(string validationMessage)
        {
            //Show message
            await Dialogs.AlertAsync(validationMessage, "Read Validation Failed", "Ok");
        }

        /// <summary>
        /// Display the alerts window built with the information in a meter session object
        /// including the connect or disconnect status
        /// </summary>
        /// <returns></returns>
        public async Task ShowAlertsAndConnectStatus()
        {
            // The message starts with a blank line, then the read condition section with its enum
            // description, then the tamper section heading.
            string msg = Environment.NewLine +

            //Read Condition Message section   
            Resources.AlertsDialog_ReadConditionSectionTitle + Environment.NewLine + " - " + EnumHelper.GetEnumDescription<ReadConditionType>(Model.ReadCondition) + Environment.NewLine + Environment.NewLine +

                 //Tamper Status section
                 Resources.AlertsDialog_TamperSectionTitle + Environment.NewLine;

            if (this.HasTamper)
            {
                // Each identified tamper becomes its own " - " line under the tamper heading.
                var tampers = IdentifyTampers(
                                Model.TypeOfEndpoint, Model.ExtendedEndpointTypeReceived, Model.RfPacketType,
                                Model.Tamper1,
                                Model.Tamper2,
                                Model.DeviceClass);
                foreach (string tamper in tampers)
                {
                    msg += " - " + tamper + Environment.NewLine;
                }
            }
            else
            {
                // This branch ends with a newline so the connect or disconnect section below
                // starts on its own line.
                msg = msg + " - " + Resources.Tamper_None + Environment.NewLine;
            }

            string cmdStatusCode = string.Empty;

            // Only required zero-measurement requests are considered, and when several match, the
            // last one's command status wins; with none, the status line shows just " - ".
            foreach (var advanceAmrItem in this.AdvancedAMRs)
            {
                if (advanceAmrItem.RequiredFlag == true)
                {
                    if (advanceAmrItem.RequestType == AdvancedAMRRequestTypes.ZeroMeasurement ||
                        advanceAmrItem.RequestType == AdvancedAMRRequestTypes.ZeroMeasurementSP102)
                    {
                        cmdStatusCode = EnumHelper.GetEnumDescription<PassFailErrorCode>(advanceAmrItem.CommandStatusCode);
                    } // End if 
                }
            } // End for each


            //ADD Advanced AMR Connect or Disconnect 
            if (this.HasPromptedConnect)
            {
                // Connect is checked before disconnect, so a session prompted for both only
                // reports the connect result.
                var connectMessage = Resources.ConnectCaps;

                msg = msg + Environment.NewLine + connectMessage + Environment.NewLine;

                // A skipped or manually read session shows the no-response text instead of the
                // command status, since no command result applies.
                if (string.IsNullOrEmpty(this.Model.SkipCode) && !this.Model.ReadManuallyFlagForAlert)
                {
                    msg = $"{msg} - {cmdStatusCode}{Environment.NewLine}";
                }
                else
                {
                    msg = $"{msg} - {Resources.Enum_AdvancedAMRCommandIdType_NoResponse}{Environment.NewLine}";
                }

            }
            else if (this.HasPromptedDisconnect)
            {
                // The disconnect section mirrors the connect one, using the same command status
                // code.
                var disconnectMessage = Resources.DisconnectCaps;

                msg = msg + Environment.NewLine + disconnectMessage + Environment.NewLine;

                if (string.IsNullOrEmpty(this.Model.SkipCode) && !this.Model.ReadManuallyFlagForAlert)
                {
                    msg = $"{msg} - {cmdStatusCode}{Environment.NewLine}";
                }
                else
                {
                    msg = $"{msg} - {Resources.Enum_AdvancedAMRCommandIdType_NoResponse}{Environment.NewLine}";
                }

            }

            //Show message
            await Dialogs.AlertAsync(msg, Resources.AlertsDialog_Title, "Ok");
        }

        /// <summary>
        /// Display the alerts window built with the information in a meter session object
        /// </summary>
        /// <returns></returns>
        public async Task ShowAlerts()
        {
            // Same read condition and tamper sections as ShowAlertsAndConnectStatus, without the
            // connect or disconnect section.
            string msg = Environment.NewLine +

            //Read Condition Message section   
            Resources.AlertsDialog_ReadConditionSectionTitle + Environment.NewLine + " - " + EnumHelper.GetEnumDescription<ReadConditionType>(Model.ReadCondition) + Environment.NewLine + Environment.NewLine +

                 //Tamper Status section
                 Resources.AlertsDialog_TamperSectionTitle + Environment.NewLine;


            if (this.HasTamper)
            {
                var tampers = IdentifyTampers(
                    Model.TypeOfEndpoint, Model.ExtendedEndpointTypeReceived, Model.RfPacketType,
                    Model.Tamper1,
                    Model.Tamper2,                    
                    Model.DeviceClass);
                foreach (string tamper in tampers)
                {
                    msg = msg + " - " + tamper + Environment.NewLine;
                }
            }
            else
            {
                // Here the no-tamper line has no trailing newline, as nothing follows it in this
                // dialog.
                msg = msg + " - " + Resources.Tamper_None;
            }

            //Show message
            await Dialogs.AlertAsync(msg, Resources.AlertsDialog_Title, "Ok");
        }

        /// <summary>
        /// Returns a value indicating is the meter session read is valid.
        /// </summary>
        /// <returns></returns>
        public bool ReadEntryValid()
        {
            // Checks the value already on the model; the overload below checks a value not yet
            // stored.
            return this.IsReadValid(this.Model.MeterValue);
        }

        /// <summary>
        /// Returns a value indicating is the meter session read is valid.
        /// </summary>
        /// <param name="currentRead"></param>
        /// <returns></returns>
        public bool ReadEntryValid(string currentRead)
        {
            return this.IsReadValid(currentRead);
        }

        /// <summary>
        /// Refreshes this instance.
        /// </summary>
        public void Refresh()
        {
            // Raises change notifications for the read display properties, then refreshes the
            // read-modified message.
            RaisePropertyChanged("SkipReasonMsg"); 
            RaisePropertyChanged("ReadPrompt");
            RaisePropertyChanged("MeterValue");
            RaisePropertyChanged("ReadStatus");
            RaisePropertyChanged("CurrentReEntryValue");
            this.ReadModifiedUpdateMessage();
        }

        /// <summary>
        /// Formats the previous read.
        /// </summary>
        /// <returns> </returns>
        public string FormatPreviousRead()
        {
            string prevRead = "";
            // A null previous read yields an empty string; otherwise it is formatted with the
            // meter's dial and decimal counts.
            if (Model.PreviousRead != null)
            {
                prevRead = WalkByController.FormatPreviousReadWithDialsDecimals(Model.PreviousRead.ToString(), Model.NumberDials, Model.NumberDecimals);
            }
            return prevRead;
        }

        #endregion
    }
}
