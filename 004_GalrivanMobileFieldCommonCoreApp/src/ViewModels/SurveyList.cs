using GalaSoft.MvvmLight.Ioc;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using Galrivan.Mobile.Field.Common.Core.Logging;

namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
    /// <summary>
    /// View model for survey list. This class represents a table layout of survey items for the main view
    /// display.
    /// </summary>
    public class SurveyList : EntityBase
    {
        #region private members

        private readonly IRepository m_Repository;
        private ISurveyHelper m_surveyHelper;
        internal List<SurveyItem> m_AllMeterSurveys;
        internal List<SurveyItem> m_MeterSurveys;
        private SurveyDisplayIndicator m_displayIndicator;
        private IDialogs Dialogs;
        private Route m_CurrentRoute;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SurveyList" /> class.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="dialogs">The dialogs.</param>
        /// <param name="repository">The repository.</param>
        /// <param name="surveyHelper">The survey helper.</param>
        public SurveyList(Meter model, IDialogs dialogs, IRepository repository, ISurveyHelper surveyHelper)
            : base()
        {
            m_Repository = repository;
            m_surveyHelper = surveyHelper;
            Dialogs = dialogs;
            MeterModel = model;

            if (MeterModel != null)
                SetupAllMeterSurveys();            
        }

        /// <summary>
        /// The survey model a Meter builds for itself; the dialogs come from the container, as the
        /// meter's other services do. The surveys are set up on first use (Meter.SurveyModel).
        /// </summary>
        public SurveyList(Meter model, ISurveyHelper surveyHelper, IRepository repository)
            : base()
        {
            m_Repository = repository;
            m_surveyHelper = surveyHelper;
            Dialogs = SimpleIoc.Default.GetInstance<IDialogs>();
            MeterModel = model;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the meter model.
        /// </summary>
        /// <value>
        /// The meter model.
        /// </value>
        private Meter MeterModel { get; set; }


        /// <summary>
        /// Initializes the survey list for the specified display indicator.
        /// </summary>
        /// <param name="activeRoutes">The active routes.</param>
        /// <param name="displayIndicator">The display indicator.</param>
        private void Initialize(List<Route> activeRoutes, SurveyDisplayIndicator displayIndicator = SurveyDisplayIndicator.Any)
        {
            int ordinalValue = 1;
            this.m_displayIndicator = displayIndicator;
            // The keyboard is hidden and the button reads "Cancel" only in the Any (edit existing)
            // mode. Every other mode shows the keyboard and offers "Skip".
            IsKeyboardVisible = displayIndicator == SurveyDisplayIndicator.Any ? false : true;

            CancelButtonText = displayIndicator == SurveyDisplayIndicator.Any ? "Cancel" : "Skip";

            // The same list instance is reused and cleared rather than replaced, so code holding a
            // reference to MeterSurveys sees the new contents.
            if (m_MeterSurveys == null)
                m_MeterSurveys = new List<SurveyItem>();
            m_MeterSurveys.Clear();

            List<MeterSurveyInfo> meterSurveys = null;
            List<MeterSurveyInfo> routeSurveys = new List<MeterSurveyInfo>();
            switch (displayIndicator)
            {
                case SurveyDisplayIndicator.Any:
                    // m_AllMeterSurveys is null when the meter has no surveys. AddRange would then
                    // throw, so this path relies on HasAnyMeterSurveys returning false first.
                    MeterSurveys.AddRange(m_AllMeterSurveys);

                    //For manual route switching: Design the Route Startup Surveys UI should retain the user's current responses (including nulls) when navigating between different read routes.
                    foreach (var survey in MeterSurveys)
                    {
                        if (survey.Model.SurveyDisplayInd == SurveyDisplayIndicator.RouteStartup &&
                            survey.Model.SurveyResult == SurveyResults.NotPerformed)
                        {
                            // SetCurrentValues runs before the helper's stored route answers are
                            // applied, so the snapshot it takes holds the values from before this
                            // route switch is merged in.
                            survey.SetCurrentValues();

                            if (m_surveyHelper.RouteStartupSurveyFreeformResponse.ContainsKey(survey.Model.RouteId))
                                survey.Model.SurveyFreeformResponse = m_surveyHelper.RouteStartupSurveyFreeformResponse[survey.Model.RouteId];

                            if (m_surveyHelper.RouteStartupSurveyResponse.ContainsKey(survey.Model.RouteId))
                                survey.Model.SurveyResponse = m_surveyHelper.RouteStartupSurveyResponse[survey.Model.RouteId];
                        }
                    }

                    break;

                case SurveyDisplayIndicator.BeforeReading:
                    meterSurveys = m_Repository.GetBeforeMeterReadSurveys(MeterModel.Id);
                    break;

                case SurveyDisplayIndicator.AfterReading:
                    meterSurveys = m_Repository.GetAfterMeterReadSurveys(MeterModel.Id);

                    // Check for meter/register survey type
                    if (m_Repository.HasOnFailedValidationSurveys(MeterModel.Id))
                    {
                        // See if we have any read condition invalid or sensor tamper
                        bool hasReadError = false;
                        // One session with DeviceError or ReadInvalid is enough to add the
                        // validation-failure surveys to the after-read list.
                        foreach (var session in MeterModel.MeterMeterSessions)
                        {
                            if (session.ReadCondition == ReadConditionType.DeviceError ||
                                session.ReadCondition == ReadConditionType.ReadInvalid)
                            {
                                hasReadError = true;
                                break;
                            }
                        }

                        if (hasReadError)
                        {
                            // The repository may return null for after-read surveys. In that case
                            // the validation-failure list replaces it instead of being appended
                            // to.
                            if (meterSurveys != null)
                                meterSurveys.AddRange(m_Repository.GetOnReadValidationFailSurveys(MeterModel.Id));
                            else
                                meterSurveys = m_Repository.GetOnReadValidationFailSurveys(MeterModel.Id);
                        }
                    }
                    break;
                case SurveyDisplayIndicator.RouteStartup:
                    if (activeRoutes != null)
                    {
                        // Each active route's startup surveys are fetched in turn; meterSurveys is
                        // overwritten per route, so only the last route's list survives the loop,
                        // and that list is then ignored by the shared block below.
                        foreach (var route in activeRoutes)
                        {
                            meterSurveys = m_Repository.GetRouteStartUpSurveys(route.Id);
                            if (meterSurveys != null && meterSurveys.Count > 0)
                            {
                                var firstSurveyMeterId = meterSurveys[0].MeterId;
                                // Only surveys attached to the first returned meter are kept, so a
                                // route's startup surveys are shown once rather than repeated for
                                // every meter on it. Which meter that is depends on the order the
                                // repository returns them.
                                var filteredMeterSurveys = meterSurveys.Where(item => item.MeterId == firstSurveyMeterId).ToList();

                                foreach (var item in filteredMeterSurveys)
                                {
                                    // Answers already given for a route (from the helper, keyed by
                                    // RouteId) are reapplied, as in the Any case, to an item still
                                    // at NotPerformed; an item with a stored result keeps its
                                    // stored response.
                                    if (item.SurveyResult == SurveyResults.NotPerformed)
                                    {
                                        if (m_surveyHelper.RouteStartupSurveyFreeformResponse.ContainsKey(item.RouteId))
                                            item.SurveyFreeformResponse = m_surveyHelper.RouteStartupSurveyFreeformResponse[item.RouteId];

                                        if (m_surveyHelper.RouteStartupSurveyResponse.ContainsKey(item.RouteId))
                                            item.SurveyResponse = m_surveyHelper.RouteStartupSurveyResponse[item.RouteId];
                                    }

                                    // Ordinals are numbered across all routes, but the total
                                    // passed in is this route's filtered count. With two routes of
                                    // 3 surveys each, the second route shows ordinals 4 to 6
                                    // against a total of 3.
                                    SurveyItem surveyItem = new SurveyItem(m_Repository, ordinalValue, filteredMeterSurveys.Count, item, route);
                                    // Items whose configuration is invalid are dropped and do not
                                    // use up an ordinal, so the shown numbers stay contiguous.
                                    if (surveyItem.IsConfigurationValid)
                                    {
                                        MeterSurveys.Add(surveyItem);
                                        ordinalValue++;
                                    }
                                }
                            }
                        }
                    }
                    break;

                case SurveyDisplayIndicator.ValidationFailure:
                    meterSurveys = m_Repository.GetOnReadValidationFailSurveys(MeterModel.Id);
                    break;
            }

            // RouteStart has already filled MeterSurveys above and is excluded here. The other
            // modes build their list from meterSurveys, and a null or empty list leaves
            // MeterSurveys empty.
            if (displayIndicator != SurveyDisplayIndicator.RouteStartup &&
                meterSurveys != null && meterSurveys.Count > 0)
            {
                // System survey types are always included. Route survey types are added only
                // when the current route has survey text, so they come after the system ones in
                // display order.
                routeSurveys.AddRange(meterSurveys.Where(item => item.TypeOfSurvey == SurveyType.SystemSurvey1 ||
                    item.TypeOfSurvey == SurveyType.SystemSurvey2 ||
                    item.TypeOfSurvey == SurveyType.SystemSurvey3 ||
                    item.TypeOfSurvey == SurveyType.SystemSurvey4).ToList());
                //If the route has surveys, we add Read Route Meter surveys otherwise we skip them
                if (HasCurrentRouteRouteSurveysEnabled(MeterModel.RouteId))
                {
                    routeSurveys.AddRange(meterSurveys.Where(item => item.TypeOfSurvey == SurveyType.RouteSurvey1 ||
                        item.TypeOfSurvey == SurveyType.RouteSurvey2).ToList());
                }

                Route route = m_Repository.GetRouteByRouteId(MeterModel.RouteId);

                foreach (var item in routeSurveys)
                {
                    // The total passed is routeSurveys.Count, counted before invalid items are
                    // filtered out, so the last shown ordinal can be lower than the total.
                    SurveyItem surveyItem = new SurveyItem(m_Repository, ordinalValue, routeSurveys.Count, item, route);
                    if (surveyItem.IsConfigurationValid)
                    {
                        MeterSurveys.Add(surveyItem);
                        ordinalValue++;
                    }
                }
            }

            RaisePropertyChanged("IsKeyboardVisible");
            RaisePropertyChanged("CancelButtonText");
            RaisePropertyChanged("MeterSurveys");
        }

        /// <summary>
        /// Gets a value indicating whether this is has beep.
        /// </summary>
        /// <value>
        /// <c>true</c> if beep; otherwise, <c>false</c>.
        /// </value>
        public bool Beep
        {
            get
            {
                return MeterSurveys.Any(item => item.Beep);
            }
        }
        
        /// <summary>
        /// Has Vibration 
        /// </summary>
        /// <value>
        /// <c>true</c> if vibrate; otherwise, <c>false</c>.
        /// </value>
        public bool Vibrate
        {
            get
            {
                return MeterSurveys.Any(item => item.Vibrate);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has flash.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has flash; otherwise, <c>false</c>.
        /// </value>
        public bool Flash
        {
            get
            {
                return MeterSurveys.Any(item => item.Flash);
            }
        }
        /// <summary>
        /// Record the survey Helper instance and provides route startup survey data storage
        /// </summary>
        public ISurveyHelper RouteStartupSurveyHelper
        {
            get
            {
                return m_surveyHelper;
            }
        }
        #endregion

        /// <summary>
        /// Determines whether [has surveys of type] [the specified when to display].
        /// </summary>
        /// <param name="whenToDisplay">The when to display.</param>
        /// <param name="activeRoutes">The active routes.</param>
        /// <returns>
        ///   <c>true</c> if [has surveys of type] [the specified when to display]; otherwise, <c>false</c>.
        /// </returns>
        public bool HasSurveysOfType(SurveyDisplayIndicator whenToDisplay, List<Route> activeRoutes)
        {
            bool result = false;

            switch (whenToDisplay)
            {
                case SurveyDisplayIndicator.AfterReading:
                    result = m_Repository.HasAfterMeterReadSurveys(MeterModel.Id) ||
                        m_Repository.HasOnFailedValidationSurveys(MeterModel.Id);
                    break;

                case SurveyDisplayIndicator.BeforeReading:
                    result = m_Repository.HasBeforeMeterReadSurveys(MeterModel.Id);
                    break;

                case SurveyDisplayIndicator.Any:
                    result = m_Repository.HasAnyMeterSurveys(MeterModel.Id);
                    break;

                case SurveyDisplayIndicator.RouteStartup:
                    // activeRoutes must be non-null for RouteStart, or this loop throws. The loop
                    // stops at the first route that has startup surveys.
                    foreach (var route in activeRoutes)
                    {
                        result = m_Repository.HasRouteStartupSurveys(route.Id);

                        if (result)
                            break;
                    }
                    break;

                case SurveyDisplayIndicator.ValidationFailure:
                    result = m_Repository.HasOnFailedValidationSurveys(MeterModel.Id);
                    break;
            }

            // The list is built only when the repository reports surveys. It can still come out
            // empty after invalid configurations are filtered, which is why the count is also
            // checked.
            if (result)
                Initialize(activeRoutes, whenToDisplay);

            // If result is false, MeterSurveys keeps the contents from the previous call, or is
            // null on the first call. Short-circuiting on result avoids reading it in that case.
            return (result && MeterSurveys.Count > 0);
        }

        /// <summary>
        /// Determines whether this instance can cancel.
        /// </summary>
        /// <returns></returns>
        public async Task<bool> CanCancel()
        {
            // Cancelling an edit of existing answers rolls each item back and saves nothing.
            if (m_displayIndicator == SurveyDisplayIndicator.Any)
            {
                // Restore survey results to values before editing 
                foreach (var surveyItem in MeterSurveys)
                {
                    surveyItem.RestoreSurveyResults();
                }
                return true;
            }
            else if (AnyRequired)
            {
                await Dialogs.AlertAsync(Environment.NewLine + "Can't skip required surveys." + Environment.NewLine + "These surveys must be answered before continuing.", "Survey Error", "Ok");
                return false;
            }
            // This prevents the route start survey from being skipped
            else if(m_displayIndicator == SurveyDisplayIndicator.RouteStartup)
            {
                await Dialogs.AlertAsync(Environment.NewLine + "Can't skip Route Startup surveys." + Environment.NewLine + "Answer all Route Startup surveys before continuing.", "Survey Error", "Ok");
                return false;
            }
            else
            {
                SkipandSync();
                return true;
            }
        }

        /// <summary>
        /// Determines whether this instance is done.
        /// </summary>
        /// <returns>Task<bool></returns>
        public async Task<bool> IsDone()
        {
            SetFreeformStatus();
            if (m_displayIndicator == SurveyDisplayIndicator.RouteStartup)
            {
                // Route startup answers go into the helper before the completeness check, so they
                // survive a failed attempt or a route switch.
                UpdateSurveyHelper();

                if (!AllProcessed)
                {
                    // This alert is not awaited, so false returns while the dialog may still be
                    // showing.
                    Dialogs.AlertAsync(Environment.NewLine + "Can't complete Route Startup surveys." + Environment.NewLine + "Answer all Route Startup surveys before continuing.", "Survey Error", "Ok");                    
                    return false;
                }
            }

            if (AllRequiredComplete)
            {
                if (AnyFailedValidation)
                {
                    bool hitYes = await Dialogs.ConfirmAsync(Environment.NewLine + "Some surveys have unexpected responses."
                                                       + Environment.NewLine + "Do you want to complete them anyway?"
                                                       + Environment.NewLine + Environment.NewLine + "Yes - complete all surveys."
                                                       + Environment.NewLine + "No - correct unexpected responses.", "Survey Warning", "Yes", "No");
                    if (!hitYes)
                        return hitYes;
                }


                if (!AllProcessed)
                {
                    bool hitYes = await Dialogs.ConfirmAsync(Environment.NewLine + "Some optional surveys are not answered."
                                        + Environment.NewLine + "Do you want to skip them?"
                                        + Environment.NewLine + Environment.NewLine + "Yes - skip and complete unanswered."
                                        + Environment.NewLine + "No - answer incomplete responses.", "Survey Warning", "Yes", "No");
                    if (!hitYes)
                        return hitYes;

                    // Marking skips is deliberately done only after the user confirms. Choosing
                    // "No" leaves NoResult so the items stay editable.
                    SetSkipedStatus();
                }

                SyncAndSave();
                return true;
            }
            else
            {
                Dialogs.AlertAsync(Environment.NewLine + "Can't complete surveys." + Environment.NewLine + "Not all required surveys are complete." + Environment.NewLine + "Answer all required surveys before continuing.", "Survey Error", "Ok");
                return false;
            }
        }

        /// <summary>
        /// When the shown surveys are displayed (set by HasSurveysOfType).
        /// </summary>
        public SurveyDisplayIndicator DisplayIndicator => m_displayIndicator;

        /// <summary>
        /// Marks the unanswered surveys skipped and keeps the skip.
        /// </summary>
        public void SkipandSync()
        {
            // Unanswered items are marked ResultNotTaken before syncing, so the skip itself is
            // recorded. Only the after-read skip is saved immediately.
            SetSkipedStatus();

            if (m_displayIndicator != SurveyDisplayIndicator.RouteStartup)
                SyncSurveyData();

            if (m_displayIndicator == SurveyDisplayIndicator.AfterReading)
                SaveSurveyData();
        }

        /// <summary>
        /// Keeps the answers given and saves them as the display mode asks.
        /// </summary>
        public void SyncAndSave()
        {
            // Edits are copied into m_AllMeterSurveys before saving, because SaveSurveyData
            // writes from that list, not from MeterSurveys.
            if (m_displayIndicator != SurveyDisplayIndicator.RouteStartup)
                SyncSurveyData();

            if (m_displayIndicator == SurveyDisplayIndicator.Any || m_displayIndicator == SurveyDisplayIndicator.AfterReading)
                SaveSurveyData();

            else if (m_displayIndicator == SurveyDisplayIndicator.BeforeReading)
                SaveCurrentResponses();
        }

        /// <summary>
        /// Gets a value indicating whether this instance is all processed.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is all processed; otherwise, <c>false</c>.
        /// </value>
        public bool AllProcessed
        {
            get
            {
                // True for an empty list, so a mode with no surveys counts as fully processed.
                return MeterSurveys.Count(item => item.Model.SurveyResult == SurveyResults.NotPerformed) <= 0;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is all required complete.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is all required complete; otherwise, <c>false</c>.
        /// </value>
        public bool AllRequiredComplete
        {
            get
            {
                // Also true for an empty list, and true when no surveys are required.
                return MeterSurveys.Count(item => item.AnswerRequired && item.Model.SurveyResult == SurveyResults.NotPerformed) <= 0;
            }
        }

        /// <summary>
        /// Determines if any required.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [any required]; otherwise, <c>false</c>.
        /// </returns>
        public bool AnyRequired
        {
            get
            {
                return MeterSurveys.Any(item => item.AnswerRequired == true);
            }
        }

        public bool AnyFailedValidation
        {
            get
            {
                var countItems = MeterSurveys.Count(item => !item.IsSurveyResponseValid);

                return countItems > 0;
            }
        }

        #region UI Properties

        /// <summary>
        /// Gets or sets a value indicating whether this instance is keyboard visible.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is keyboard visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsKeyboardVisible { get; private set; }

        /// <summary>
        /// Gets or sets the cancel button text.
        /// </summary>
        /// <value>
        /// The cancel button text.
        /// </value>
        public string CancelButtonText { get; private set; }

        /// <summary>
        /// Gets or sets the meter surveys.
        /// </summary>
        /// <value>
        /// The meter surveys.
        /// </value>
        public List<SurveyItem> MeterSurveys
        {
            get
            {
                return m_MeterSurveys;
            }
            set
            {
                m_MeterSurveys = value;
            }
        }

        /// <summary>
        /// Saves the survey data.
        /// </summary>
        public void SaveSurveyData()
        {
            if (m_AllMeterSurveys != null)
            {
                foreach (var survey in m_AllMeterSurveys)
                {
                    if (survey.IsAlphaNumeric || survey.IsFreeform)
                    {
                        // A non-empty typed answer counts as passed even if no result was set.
                        if (!String.IsNullOrEmpty(survey.Model.SurveyFreeformResponse))
                        {
                            survey.Model.SurveyResult = SurveyResults.Passed;
                        }
                    }

                    //Analyze data stored in Survey helper.   //For manual route switching: Design the Route Startup Surveys UI should retain the user's current responses (including nulls) when navigating between different read routes.
                    if (survey.Model.SurveyDisplayInd == SurveyDisplayIndicator.RouteStartup)
                    {
                        // In Any mode the item already holds the helper values merged in during
                        // Initialize. Other modes copy them here before validating.
                        if (m_displayIndicator != SurveyDisplayIndicator.Any)
                        {
                            if (m_surveyHelper.RouteStartupSurveyFreeformResponse.ContainsKey(survey.Model.RouteId))
                                survey.Model.SurveyFreeformResponse = m_surveyHelper.RouteStartupSurveyFreeformResponse[survey.Model.RouteId];

                            if (m_surveyHelper.RouteStartupSurveyResponse.ContainsKey(survey.Model.RouteId))
                                survey.Model.SurveyResponse = m_surveyHelper.RouteStartupSurveyResponse[survey.Model.RouteId];
                        }
                        //The validation need only verify the current answer
                        if (survey.ValidateSurvey(survey.Model))
                            survey.Model.SurveyResult = SurveyResults.Passed;
                        else
                            survey.Model.SurveyResult = SurveyResults.Failed;
                    }

                    m_Repository.UpdateMeterSurveyInfo(survey.Model);
                }
            }
        }

        /// <summary>
        /// Determines current route route surveys are enabled.
        /// </summary>
        /// <param name="routeId">Route ID text to check (route surveys).</param>
        /// <returns>True if there are surveys text, false otherwise.</returns>
        public bool HasCurrentRouteRouteSurveysEnabled(string routeId)
        {
            try
            {
                if (routeId != null)
                {
                    // The route is cached and reloaded only when the id changes, so repeated
                    // checks for the same route don't go back to the repository.
                    if (m_CurrentRoute == null)
                    {
                        m_CurrentRoute = m_Repository.GetRouteByRouteId(routeId);
                    }
                    else if (m_CurrentRoute.RouteId != routeId)
                    {
                        m_CurrentRoute = m_Repository.GetRouteByRouteId(routeId);
                    }

                    // If the repository returns null, this throws and the catch below logs it and
                    // reports false.
                    return !string.IsNullOrEmpty(m_CurrentRoute.RouteSurveyText1) || !string.IsNullOrEmpty(m_CurrentRoute.RouteSurveyText2);
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex);
                return false;
            }
        }

        /// <summary>
        /// Saves the before read survey responses.
        /// </summary>
        void SaveCurrentResponses()
        {
            foreach (var survey in m_AllMeterSurveys)
            {
                if (survey.Model.SurveyDisplayInd == SurveyDisplayIndicator.BeforeReading)
                {
                    // The result is captured and put back around the update, so whatever the
                    // repository does to the model, the in-memory result stays as it was.
                    var savedValue = survey.Model.SurveyResult;
                    survey.Model.SurveyResult = savedValue;
                    m_Repository.UpdateMeterSurveyInfo(survey.Model);
                    survey.Model.SurveyResult = savedValue;
                }
            }
        }

        /// <summary>
        /// Sets the skipped status on surveys that are not processed.
        /// </summary>
        public void SetSkipedStatus()
        {
            SetFreeformStatus();

            // Only the shown list is marked. m_AllMeterSurveys gets these values only through
            // SyncSurveyData.
            foreach (var survey in MeterSurveys)
            {
                if (survey.Model.SurveyResult == SurveyResults.NotPerformed)
                    survey.Model.SurveyResult = SurveyResults.SurveySkipped;
            }
        }

        /// <summary>
        /// Sets the freeform status if the user types a response.
        /// </summary>
        public void SetFreeformStatus()
        {
            foreach (var survey in MeterSurveys)
            {
                if (survey.IsAlphaNumeric || survey.IsFreeform)
                {
                    // Unlike SaveSurveyData, a choice in SurveyResponse also counts here, not only
                    // typed freeform text.
                    if (!String.IsNullOrEmpty(survey.Model.SurveyFreeformResponse)
                        || !String.IsNullOrEmpty(survey.Model.SurveyResponse))
                    {
                        survey.Model.SurveyResult = SurveyResults.Passed;
                    }
                }
            }
        }

        /// <summary>
        /// Setup a list of surveys we might answer for the meter
        /// </summary>
        internal void SetupAllMeterSurveys()
        {
            List<MeterSurveyInfo> allSurveys = m_Repository.GetAllMeterSurveys(MeterModel.Id);

            if (allSurveys != null && allSurveys.Count > 0)
            {
                m_AllMeterSurveys = new List<SurveyItem>();
                int ordinalValue = 1;
                // One route lookup serves every item, since all of a meter's surveys share the
                // meter's route.
                Route route = m_Repository.GetRouteByRouteId(MeterModel.RouteId);
                foreach (var item in allSurveys)
                {
                    // The ordinal counts only valid items, but the total is the raw count, which
                    // includes invalid ones.
                    SurveyItem surveyItem = new SurveyItem(m_Repository, ordinalValue, allSurveys.Count, item, route);
                    if (surveyItem.IsConfigurationValid)
                    {
                        m_AllMeterSurveys.Add(surveyItem);
                        ordinalValue++;
                    }
                }
            }
        }

        /// <summary>
        /// Update the data object(s) for the survey list only.
        /// </summary>
        void SyncSurveyData()
        {
            foreach (var msv in MeterSurveys)
            {
                // Items are matched on both survey Id and RouteId. A shown item with no match in
                // the full list is skipped silently.
                SurveyItem surveyItem = m_AllMeterSurveys.Where(m => m.Model.Id == msv.Model.Id && m.Model.RouteId == msv.Model.RouteId).FirstOrDefault();

                if (surveyItem != null)
                {
                    surveyItem.Update(msv.Model);
                }
            }
        }

        /// <summary>
        /// Update the survey helper class property.
        /// </summary>
        public void UpdateSurveyHelper()
        {
            foreach (var item in MeterSurveys)
            {
                // The helper keeps one value per RouteId, so with several surveys on one route the
                // last item's answer overwrites the earlier ones.
                if (m_surveyHelper.RouteStartupSurveyFreeformResponse.ContainsKey(item.Model.RouteId))
                    m_surveyHelper.RouteStartupSurveyFreeformResponse[item.Model.RouteId] = item.Model.SurveyFreeformResponse;
                else
                    m_surveyHelper.RouteStartupSurveyFreeformResponse.Add(item.Model.RouteId, item.Model.SurveyFreeformResponse);

                if (m_surveyHelper.RouteStartupSurveyResponse.ContainsKey(item.Model.RouteId))
                    m_surveyHelper.RouteStartupSurveyResponse[item.Model.RouteId] = item.Model.SurveyResponse;
                else
                    m_surveyHelper.RouteStartupSurveyResponse.Add(item.Model.RouteId, item.Model.SurveyResponse);
            }
        }

        #endregion
    }
}
