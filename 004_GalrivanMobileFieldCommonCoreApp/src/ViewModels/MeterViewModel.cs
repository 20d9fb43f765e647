/*
 * Presents one Meter record to a field reading screen and acts on the meter sessions that belong
 * to it. Sessions come from the shared ICurrentModelManager, resolved through SimpleIoc and
 * filtered by the meter's Id, and each property read wraps every row in a new
 * MeterSessionViewModel. Processed state, skip eligibility and the optical manual-read fallback
 * are all derived from those sessions. Instruction and location codes, meter messages, surveys and
 * photo prompts become dialog controls fetched by name from the injected factory. Bulk actions
 * change and save each session in turn, and Save writes survey answers before updating the meter.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Field.Common.CoreApplication.AppControllers;
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;

namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
    /// <summary>
    /// Model is the Meter passed to the base constructor. Every session lookup, code lookup and
    /// photo lookup is keyed on Model.Id or on Model's code fields.
    /// </summary>
    public class MeterViewModel : ViewModelBase<Meter>
    {
        private readonly IRepository m_Repository;
        private readonly IAppSettings m_AppSettings;

        /// <summary>
        /// Supplies the reading-dialog and survey controls returned by the Get methods. Each of
        /// those methods returns null if the factory returns no control.
        /// </summary>
        private IViewControlFactory m_controlFactory;

        public MeterViewModel(IMobileNavigationService navigationService, IRepository repository, 
            ITelemetryManager telemetryManager, IAppSettings appSettings, IDialogs dialog, ISurveyHelper surveyHelper, IViewControlFactory controlFactory, 
            Meter initialOrder)
            : base(navigationService, telemetryManager, dialog, initialOrder)
        {
            this.m_Repository = repository;
            this.m_AppSettings = appSettings;
            // The survey list is built from the same meter, dialogs, repository and helper. Save,
            // GetSurvey and the alert flags on survey controls all go through this instance.
            this.SurveyModel = new SurveyList(initialOrder, dialog, repository, surveyHelper);
            m_controlFactory = controlFactory;
        }

        #region MVVM PROPERTIES

        /// <summary>
        /// Holds only the displayable sessions whose MeterId equals this meter's Id. Each get
        /// builds a new list of new view models, so two reads return different objects.
        /// </summary>
        public List<MeterSessionViewModel> MeterMeterSessions
        {
            get
            {
                return SimpleIoc.Default.GetInstance<ICurrentModelManager>().DisplayableMeterSessionInfoProxyList
                    .Where(msp => msp.MeterId == this.Model.Id)
                    .Select(msp => NewMeterSessionViewModel(msp.MeterSession)).ToList();
            }              
        }

        /// <summary>
        /// Holds every session for this meter, not just the displayable ones. IsProcessed, the bulk
        /// skip and trouble-code actions, and OpticalCanReadManual all work from this wider set.
        /// </summary>
        public List<MeterSessionViewModel> MeterAllMeterSessions
        {
            get
            {
                var result = SimpleIoc.Default.GetInstance<ICurrentModelManager>().AllMeterSessionInfoProxyList
                    .Where(msp => msp.MeterId == this.Model.Id)
                    .Select(msp => NewMeterSessionViewModel(msp.MeterSession)).ToList();

                return result;
            }
        }

        /// <summary>
        /// The model manager's rows hold the stored sessions; each is wrapped in a new view model
        /// per read, as the repository's view-model getter did.
        /// </summary>
        private MeterSessionViewModel NewMeterSessionViewModel(MeterSession meterSession)
        {
            return new MeterSessionViewModel(m_NavigationService, m_Repository, m_AppSettings, m_TelemetryManager, Dialogs, meterSession, m_Repository.RouteStatsManager);
        }

        /// <summary>
        /// Returns true when no session has ReadCode Missed, so a meter with no sessions counts as
        /// processed. For example, sessions Missed and Read give false here, while
        /// IsAtleastPartiallyProcessed gives true.
        /// </summary>
        public bool IsProcessed
        {
            get { return MeterAllMeterSessions.Any((ms) => { return ms.Model.ReadCode == ReadCodeType.Missed; }) == false; }
        }

        /// <summary>
        /// Returns true when any session has a ReadCode other than Missed. An empty session list
        /// gives false.
        /// </summary>
        public bool IsAtleastPartiallyProcessed
        {
            get { return MeterAllMeterSessions.Any((ms) => { return ms.Model.ReadCode != ReadCodeType.Missed; }) == true; }
        }

        /// <summary>
        /// Survey data is saved first, then the meter row is updated through the repository.
        /// </summary>
        public void Save()
        {
            SurveyModel.SaveSurveyData();
            m_Repository.UpdateMeter(this.Model);
        }

        /// <summary>
        /// A null, empty or whitespace-only code is shown as the " - " placeholder. The other three
        /// code getters below follow the same rule.
        /// </summary>
        public string FirstReadInstructionCode
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(this.Model.FirstReadInstructionCode))
                {
                    return this.Model.FirstReadInstructionCode;
                }

                return " - ";
            }
        }

        public string SecondReadInstructionCode
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(this.Model.SecondReadInstructionCode))
                {
                    return this.Model.SecondReadInstructionCode;
                }

                return " - ";
            }
        }

        public string FirstLocationCode
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(this.Model.FirstLocationCode))
                {
                    return this.Model.FirstLocationCode;
                }

                return " - ";
            }
        }

        public string SecondLocationCode
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(this.Model.SecondLocationCode))
                {
                    return this.Model.SecondLocationCode;
                }

                return " - ";
            }
        }

        /// <summary>
        /// The raw model value, which may be null or blank, is passed straight to the translator
        /// with no placeholder substitution. The other three translation getters do the same.
        /// </summary>
        public string FirstReadInstructionCodeTranslation
        {
            get
            {
                return AppDataController.Instance.TranslateInstructionLocationCode(this.Model.FirstReadInstructionCode, InstructionLocationCodeType.Instruction);
            }
        }

        public string SecondReadInstructionCodeTranslation
        {
            get
            {
                return AppDataController.Instance.TranslateInstructionLocationCode(this.Model.SecondReadInstructionCode, InstructionLocationCodeType.Instruction);
            }
        }

        public string FirstLocationCodeTranslation
        {
            get
            {
                return AppDataController.Instance.TranslateInstructionLocationCode(this.Model.FirstLocationCode, InstructionLocationCodeType.Location);
            }
        }

        public string SecondLocationCodeTranslation
       {
            get
            {
                return AppDataController.Instance.TranslateInstructionLocationCode(this.Model.SecondLocationCode, InstructionLocationCodeType.Location);
            }
        }

        /// <summary>
        /// Altitude is nullable, but latitude and longitude are plain doubles. Because of this,
        /// HasGPS treats the pair 0,0 as "no position".
        /// </summary>
        public double? Altitude
        {
            get
            {
                return this.Model.Altitude;
            }
        }

        public double Latitude
        {
            get
            {
                return this.Model.Latitude;
            }
        }

        public double Longitude
        {
            get
            {
                return this.Model.Longitude;
            }
        }

        #endregion

        #region Photo Methods
        /// <summary>
        /// Matches by description, ignoring case, against the same two strings that TakePhoto
        /// stores. A null photo list yields false through the "?. == true" pattern.
        /// </summary>
        private bool PromptedPhotoExists(PromptIndicator promptIndicator)
        {
            var descriptionToFind = promptIndicator == PromptIndicator.Before ? "As Found Meter" : "As Left Meter";
            var photosForMeter = m_Repository.GetMeterPhotos(this.Model.Id);
            return photosForMeter?.Any(x => string.Equals(descriptionToFind, x.Description, StringComparison.OrdinalIgnoreCase)) == true;
        }

        /// <summary>
        /// Takes a photo only when the handheld prompt-mode parameter calls for one at this point
        /// in the reading. If the parameter is absent, it defaults to Flag.
        /// </summary>
        public async Task ProcessPhoto(PromptIndicator promptIndicator)
        {
            var promptModeAppParam = AppDataController.Instance.GetHandheldParameterValue(DataCollectorParameterNames.Photos_PromptForAllMeters, PromptForPhoto.Flag);
            // In Flag mode the meter's own PhotoPromptIndicator must match, and existing photos
            // are not checked. In Before or After mode the indicator must match the mode, and no
            // photo with that description may already exist. For example, mode Before with
            // indicator After gives false.
            bool IsValidPromptMode = (promptModeAppParam == PromptForPhoto.Flag && this.Model.PhotoPromptIndicator == promptIndicator)
                                     || (((promptModeAppParam == PromptForPhoto.Before && promptIndicator == PromptIndicator.Before)
                                          || (promptModeAppParam == PromptForPhoto.After && promptIndicator == PromptIndicator.After))
                                         && !PromptedPhotoExists(promptIndicator));

            if (IsValidPromptMode)
            {
                // With the camera turned off in settings, the user gets a toast and no photo is
                // attempted.
                if (!m_AppSettings.CameraEnabled)
                {
                    Dialogs.ShowToast("Please enable the camera in global settings.", "Photo Required", ToastType.Warn, 3000);
                    return;
                }

                await TakePhoto(promptIndicator);
            }
        }

        private async Task TakePhoto(PromptIndicator promptIndicator)
        {
            var description = promptIndicator == PromptIndicator.Before ? "As Found Meter" : "As Left Meter";
            // The description decides which prompt this photo satisfies on later
            // PromptedPhotoExists checks.
            var photo = await PhotoGridViewModel.TakePicture(this.Model, description);

            // A null result or the Error_Not_Taken status counts as a failure. On success,
            // HasPhotos is raised so bindings query the repository again.
            if (photo != null && photo.PhotoStatus != TakePhotoStatus.Error_Not_Taken)
            {
                RaisePropertyChanged("HasPhotos");
            }
            else
            {
                var title = "Failed to take photo";
                var message = "If you are unable to take a picture, you may disable the camera in global settings.  Would you like to disable the camera now?";
                var positive = "Yes";
                var negative = "No";

                // If the user confirms, the camera is disabled in app settings. Later photo
                // prompts then stop at the camera-disabled toast instead of trying again.
                var confirmed = await this.Dialogs.ConfirmAsync(message, title, positive, negative, true, true, true);
                if (confirmed)
                {
                    m_AppSettings.CameraEnabled = false;
                    await this.Dialogs.AlertAsync("The camera has been disabled.", "Please navigate to settings to re-enable it.", "Ok", false, false, false);
                }
            }
        }

        #endregion

        /// <summary>
        /// Builds a codes dialog for the given display point. Each of the meter's four codes is
        /// looked up only when its model value is non-null, and it must match on code,
        /// instruction-or-location type, and display indicator.
        /// </summary>
        public IReadingDialog GetCodeMessage(DisplayIndicator displayIndicator)
        {
            InstructionLocationCode firstInstructionCode = null;

            if (this.Model.FirstReadInstructionCode != null)
            {
                firstInstructionCode = AppDataController.Instance.InstructionLocationCodes.FirstOrDefault((item) => item.Code == this.Model.FirstReadInstructionCode && item.InstructionLocationCodeType == InstructionLocationCodeType.Instruction && item.DisplayIndicator == displayIndicator);
            }

            InstructionLocationCode secondInstructionCode = null;

            if (this.Model.SecondReadInstructionCode != null)
            {
                secondInstructionCode = AppDataController.Instance.InstructionLocationCodes.FirstOrDefault((item) => item.Code == this.Model.SecondReadInstructionCode && item.InstructionLocationCodeType == InstructionLocationCodeType.Instruction && item.DisplayIndicator == displayIndicator);
            }

            InstructionLocationCode firstLocationCode = null;

            if (this.Model.FirstLocationCode != null)
            {
                firstLocationCode = AppDataController.Instance.InstructionLocationCodes.FirstOrDefault((item) => item.Code == this.Model.FirstLocationCode && item.InstructionLocationCodeType == InstructionLocationCodeType.Location && item.DisplayIndicator == displayIndicator);
            }

            InstructionLocationCode secondLocationCode = null;

            if (this.Model.SecondLocationCode != null)
            {
                secondLocationCode = AppDataController.Instance.InstructionLocationCodes.FirstOrDefault((item) => item.Code == this.Model.SecondLocationCode && item.InstructionLocationCodeType == InstructionLocationCodeType.Location && item.DisplayIndicator == displayIndicator);
            }

            // The dialog is produced only if at least one code matched. Once it is, all four lines
            // are written, matched ones get a "* " prefix, and beep and vibrate are the OR of the
            // matched codes' flags. For example, if only the first instruction matches and has
            // Beep set, the result is one starred line, three plain lines, Beep true and Vibrate
            // false unless that code vibrates.
            if (firstInstructionCode != null || secondInstructionCode != null || firstLocationCode != null || secondLocationCode != null)
            {
                bool doBeep = false;
                bool doVibrate = false;
                StringBuilder displayText = new StringBuilder();

                HandleForcedCode(firstInstructionCode, this.Model.FirstReadInstructionCode, InstructionLocationCodeType.Instruction, displayText, ref doBeep, ref doVibrate);
                HandleForcedCode(secondInstructionCode, this.Model.SecondReadInstructionCode, InstructionLocationCodeType.Instruction, displayText, ref doBeep, ref doVibrate);
                HandleForcedCode(firstLocationCode, this.Model.FirstLocationCode, InstructionLocationCodeType.Location, displayText, ref doBeep, ref doVibrate);
                HandleForcedCode(secondLocationCode, this.Model.SecondLocationCode, InstructionLocationCodeType.Location, displayText, ref doBeep, ref doVibrate);

                // If the factory has no reading-dialog control, the method falls through and
                // returns null even when codes matched.
                var control = this.m_controlFactory.GetControlByName(ViewControlFactory.READING_DIALOG_CONTROL);
                if (control != null)
                {
                    control.TitleString = "Codes Message";
                    control.MessageString = displayText.ToString();
                    control.Beep = doBeep;
                    control.Vibrate = doVibrate;
                    return control;
                }
            }

            return null;
        }

        /// <summary>
        /// Applies the same prompt-mode test as ProcessPhoto, but returns a prompt dialog instead
        /// of taking the picture. It returns null when no prompt applies, when the camera is
        /// disabled, or when no control is available.
        /// </summary>
        public IReadingDialog GetPromptForPhoto(PromptIndicator promptIndicator)
        {
            var promptModeAppParam = AppDataController.Instance.GetHandheldParameterValue(DataCollectorParameterNames.Photos_PromptForAllMeters, PromptForPhoto.Flag);
            var isValidPromptMode = (promptModeAppParam == PromptForPhoto.Flag && this.Model.PhotoPromptIndicator == promptIndicator)
                                     || (((promptModeAppParam == PromptForPhoto.Before && promptIndicator == PromptIndicator.Before)
                                          || (promptModeAppParam == PromptForPhoto.After && promptIndicator == PromptIndicator.After))
                                         && !this.PromptedPhotoExists(promptIndicator));

            if (isValidPromptMode)
            {
                if (!m_AppSettings.CameraEnabled)
                {
                    Dialogs.ShowToast("Please enable the camera in global settings.", "Photo Required", ToastType.Warn, 3000);
                    return null;
                }

                // The enum name is lower-cased into the sentence. For example, Before gives "A
                // photo is required before reading this meter."
                var messageString = $"A photo is required {promptIndicator.ToString().ToLowerInvariant()} reading this meter.";

                var control = this.m_controlFactory.GetControlByName(ViewControlFactory.READING_DIALOG_CONTROL);
                if (control != null)
                {
                    control.TitleString = "Photo Required";
                    control.MessageString = messageString;
                    // A photo prompt always beeps, vibrates and flashes, whatever the code or
                    // message settings are.
                    control.Beep = true;
                    control.Vibrate = true;
                    control.Flash = true;
                    return control;
                }
            }

            return null;
        }

        /// <summary>
        /// Always appends one line for the model code. The ref flags carry over from earlier calls,
        /// so once set to true by any matched code they stay true for the rest of GetCodeMessage.
        /// </summary>
        private void HandleForcedCode(InstructionLocationCode code, string modelCode, InstructionLocationCodeType codeType, StringBuilder displayText, ref bool doBeep, ref bool doVibrate)
        {
            if (code != null)
            {
                displayText.Append("* ");

                doBeep = doBeep || code.Beep;
                doVibrate = doVibrate || code.Vibrate;
            }

            displayText.AppendLine(FormatCode(modelCode, codeType));
        }

        /// <summary>
        /// A blank code shows as "-". If the translator returns non-blank text, the result becomes
        /// the raw code, " - ", and the translation; for example, code "A" translated as "B" gives
        /// "A - B".
        /// </summary>
        private string FormatCode(string code, InstructionLocationCodeType codeType)
        {
            string codeText = !string.IsNullOrWhiteSpace(code) ? code : "-";
            string translation = AppDataController.Instance.TranslateInstructionLocationCode(code, codeType);

            if (!string.IsNullOrWhiteSpace(translation))
            {
                codeText = code + " - " + translation;
            }

            return codeText;
        }

        /// <summary>
        /// Returns a survey control only when SurveyModel has surveys for this display point among
        /// the given active routes. Its beep, vibrate and flash settings come from SurveyModel.
        /// </summary>
        public SurveyControl GetSurvey(SurveyDisplayIndicator whenToDisplay, List<Route> activeRoutes)
        {
            if (this.SurveyModel.HasSurveysOfType(whenToDisplay, activeRoutes))
            {
                // The control named SURVEY_CONTROL is cast to SurveyControl, because the
                // survey-specific type is what this method returns.
                var control = (SurveyControl)this.m_controlFactory.GetControlByName(ViewControlFactory.SURVEY_CONTROL);
                if (control != null)
                {
                    control.Beep = SurveyModel.Beep;
                    control.Vibrate = SurveyModel.Vibrate;
                    control.Flash = SurveyModel.Flash;

                    return control;
                }
            }

            return null;
        }

        public IReadingDialog GetMessage(DisplayIndicator di)
        {
            // The meter message is shown only if it is not blank and its display indicator equals
            // the requested one.
            if (!string.IsNullOrWhiteSpace(Model.Message) && Model.MessageDisplayIndicator == di)
            {
                var control = this.m_controlFactory.GetControlByName(ViewControlFactory.READING_DIALOG_CONTROL);
                if (control != null)
                {
                    control.MessageString = Model.Message;
                    control.TitleString = "Meter Message";
                    control.Beep = Model.MessageBeep;
                    control.Vibrate = Model.MessageVibrate;

                    return control;
                }
            }

            return null;
        }

        /// <summary>
        /// Applies to every session of the meter, not just the displayable ones. Each session is
        /// saved right after it changes, so sessions already handled stay saved if a later one
        /// fails.
        /// </summary>
        public void ApplyTroubleCodes(Collection<string> codes, string message)
        {
            foreach (var meterSession in MeterAllMeterSessions)
            {
                meterSession.ApplyTroubleCodes(codes, message);
                meterSession.Save();
            }
        }

        /// <summary>
        /// Every session of the meter is skipped with the same code and saved one at a time.
        /// </summary>
        public void SkipMeter(string skipCode)
        {
            foreach (var meterSession in MeterAllMeterSessions)
            {
                meterSession.Skip(skipCode);
                meterSession.Save();
            }
        }

        /// <summary>
        /// Only sessions read by Optical or OpticalTOU are skipped. Sessions using other read
        /// methods are left unchanged.
        /// </summary>
        public void SkipMeterOpticalReads(string skipCode)
        {
            foreach (var meterSession in MeterAllMeterSessions)
            {
                if (meterSession.Model.ReadMethod == ReadMethod.Optical || meterSession.Model.ReadMethod == ReadMethod.OpticalTOU)
                {
                    meterSession.Skip(skipCode);
                    meterSession.Save();
                }
            }
        }

        public bool HasMessages()
        {
            bool hasMessages = false;
            // Looks at two sources, the meter message and the utility custom data. Each must be
            // non-null, non-empty and have a display indicator other than NoMessage. Unlike
            // GetMessage, a whitespace-only message still counts here.
            if ((this.Model.Message != null && this.Model.Message != string.Empty
                && this.Model.MessageDisplayIndicator != DisplayIndicator.NoMessage)
                || (this.Model.UtilityCustomData != null && this.Model.UtilityCustomData != string.Empty
                 && this.Model.UtilityCustomDataDisplayIndicator != DisplayIndicator.NoMessage))
            {
                hasMessages = true;
            }

            return hasMessages;
        }

        public bool HasGPS()
        {
            bool hasGPS = true;
            // Only the exact pair 0,0 counts as missing. A latitude of 0 with a non-zero longitude
            // still counts as having a position.
            if (this.Model.Latitude == 0.0 && this.Model.Longitude == 0.0)
            {
                hasGPS = false;
            }

            return hasGPS;
        }

        public bool HasPhotos
        {
            // Runs the repository check on the thread pool and blocks on Result. Each read waits
            // synchronously for the answer.
            get { return Task.Run(() => m_Repository.MeterHasPhotos(this.Model.Id)).Result; }
        }

        public bool HasInstructionLocationCodes
        {
            get
            {
                // Uses IsNullOrEmpty, so a whitespace-only code counts as present here, even
                // though the display getters would show it as " - ".
                return !string.IsNullOrEmpty(Model.FirstReadInstructionCode) ||
                            !string.IsNullOrEmpty(Model.FirstLocationCode) ||
                            !string.IsNullOrEmpty(Model.SecondReadInstructionCode) ||
                            !string.IsNullOrEmpty(Model.SecondLocationCode);
            }
        }


        /// <summary>
        /// Raises change notifications for the eight code and translation properties so bindings
        /// read them again after the model's codes change. HasPhotos and the session lists are not
        /// raised here.
        /// </summary>
        public void Refresh()
        {
            RaisePropertyChanged("FirstLocationCode");
            RaisePropertyChanged("FirstLocationCodeTranslation");
            RaisePropertyChanged("SecondLocationCode");
            RaisePropertyChanged("SecondLocationCodeTranslation");
            RaisePropertyChanged("FirstReadInstructionCode");
            RaisePropertyChanged("FirstReadInstructionCodeTranslation");
            RaisePropertyChanged("SecondReadInstructionCode");
            RaisePropertyChanged("SecondReadInstructionCodeTranslation");
        }

        /// <summary>
        /// Requires more than one displayable session, and all of them must be Missed. For example,
        /// one session gives false, two Missed sessions give true, and two sessions with one
        /// already read give false.
        /// </summary>
        public bool CanSkipMeter()
        {
            bool canSkip = false;
            if (this.MeterMeterSessions.Count > 1)
            {
                // This reads MeterMeterSessions a second time, which builds a new set of view
                // models from the model manager.
                canSkip = MeterMeterSessions.All(meterSession => meterSession.Model.ReadCode == ReadCodeType.Missed);
            }
            return canSkip;

        }

        /// <summary>
        /// Set only in the constructor and used for survey saving and survey dialogs.
        /// </summary>
        public SurveyList SurveyModel { get; private set; }

        /// <summary>
        /// Returns true as soon as an optical session that is not yet processed has a TOU record
        /// that allows manual collection when the probe fails. Otherwise it returns false,
        /// including when there are no optical sessions.
        /// </summary>
        public bool OpticalCanReadManual()
        {
            var result = false;
            foreach (var meterSession in this.MeterAllMeterSessions)
            {
                if (meterSession.Model.ReadMethod == ReadMethod.Optical || meterSession.Model.ReadMethod == ReadMethod.OpticalTOU)
                {
                    // An optical session that is already processed is passed over; a later
                    // session may still allow a manual read.
                    if (meterSession.IsMSINotProcessed == false)
                    {
                        continue;
                    }

                    // Only the first TOU record returned for the session is checked. Any later
                    // records are ignored.
                    MeterSessionTOU meterSessionTOU = m_Repository.GetMeterSessionTOUsByMeterSessionId(meterSession.Model.Id).FirstOrDefault();

                    if (meterSessionTOU != null && meterSessionTOU.CollectManuallyIfProbeFails)
                    {
                        result = true;
                        break;
                    }
                }
            }
            return result;
        }
    }
}
