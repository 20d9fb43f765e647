/*
 * Wraps one MeterSurveyInfo record as a bindable survey entry, combining it with its configured
 * SurveyCode, the owning Route and two handheld parameters read once in the constructor.
 * TypeOfAnswer decides which typed response property accepts writes. Each of those setters stores
 * the text in Model.SurveyResponse, then ValidateEntry either clears the response or runs
 * ValidateSurvey, which writes Model.SurveyResult. For list answers the response codes are
 * filtered by survey type, grouped into main and sub menus by GroupCodes, and kept to a single
 * selection by Response_PropertyChanged. The constructor snapshots the response, freeform response
 * and result so RestoreSurveyResults can revert them and IsDirty can compare against them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Common.Enumerations;

namespace Galrivan.Mobile.Common.Data
{
    #region Survey Item
    public class SurveyItem : EntityBase
    {
        #region Instance Variables

        /// <summary>
        /// Used at construction and again in ValidateSurvey, which looks the survey code up through
        /// GetSurveyCode instead of using m_SurveyCode.
        /// </summary>
        IRepository m_Repository;
        SurveyCode m_SurveyCode;
        Route m_Route;
        /// <summary>
        /// Starts true; the constructor sets it false when the stored result is Failed, and
        /// ValidateEntry recomputes it on every response change.
        /// </summary>
        bool m_IsSurveyResponseValid = true;
        /// <summary>
        /// Shown only as "Survey {position} of {total}" in SectionTitle.
        /// </summary>
        int m_ItemPosition;
        int m_TotalItems;
        /// <summary>
        /// When true, YesNoResponse shows the expected answer as a default while no response has
        /// been entered.
        /// </summary>
        bool m_defaultYNResponseSet;
        /// <summary>
        /// 0 makes route surveys YesNoOrNumeric and 1 makes them AZ09; any other value leaves route
        /// surveys to the RouteStartup and survey-code checks in TypeOfAnswer.
        /// </summary>
        int m_allowAZ09ForRouteSurveyResponse;

        #region Format Codes
        /// <summary>
        /// Filled only for list answers of SystemSurvey1 or SystemSurvey2; in every other case it
        /// stays an empty list rather than null.
        /// </summary>
        internal List<SurveyResponseCode> m_ListSurveyResponses;
        #endregion

        /// <summary>
        /// Snapshot of the model's response values, taken in the constructor and by
        /// SetCurrentValues; RestoreSurveyResults writes all three back, and IsDirty compares
        /// against the two strings.
        /// </summary>
        string currentResponse;
        string currentFreeFormResponse;
        SurveyResults currentResult;

        #endregion

        #region Constructors

        /// <summary>
        /// Model and m_SurveyCode must be assigned before IsList is read, because IsList reads
        /// both. IsList is false when the code is null, so the m_SurveyCode dereferences inside
        /// that block run only with a code present. A list answer for a survey type other than
        /// SystemSurvey1 or SystemSurvey2 leaves Codes as an empty list.
        /// </summary>
        public SurveyItem(IRepository repository, int position, int total, MeterSurveyInfo model, Route route)
        {
            m_Repository = repository;
            // This can return null for a type with no configured code. The properties and the
            // route-startup assignment below check for it and fall back.
            m_SurveyCode = m_Repository.GetSurveyCodeBySurveyType(model.TypeOfSurvey);
            m_Route = route;

            m_ItemPosition = position;
            m_TotalItems = total;
            Model = model;

            //Default YN Response
            m_defaultYNResponseSet = m_Repository.DataCollectorCache.GetHandheldParameterValue<bool>(DataCollectorParameterNames.HHCGen_DefaultYesNoSystemSurveyResponseToExpected, false);

            m_allowAZ09ForRouteSurveyResponse = m_Repository.DataCollectorCache.GetHandheldParameterValue<int>(DataCollectorParameterNames.HHCGen_AllowA_Z0_9ForRouteSurveyResponse, 0);

            m_ListSurveyResponses = new List<SurveyResponseCode>();
            if (IsList)
            {
                List<SurveyResponseCode> allSurveyRespCodes = repository.GetAll<SurveyResponseCode>();
                if (m_SurveyCode.SurveyType == SurveyType.SystemSurvey1)
                {
                    m_ListSurveyResponses = GetSurveyResponseCodes(allSurveyRespCodes, SurveyType.SystemSurvey1);
                }
                else if (m_SurveyCode.SurveyType == SurveyType.SystemSurvey2)
                {
                    m_ListSurveyResponses = GetSurveyResponseCodes(allSurveyRespCodes, SurveyType.SystemSurvey2);
                }
                Codes = m_ListSurveyResponses.ToList<INestedCodes>();
            }

            // Record current values so they can be set back if needed (Important for the Route Survey)
            this.currentResponse = model.SurveyResponse;
            this.currentFreeFormResponse = model.SurveyFreeformResponse;
            this.currentResult = model.SurveyResult;

            // A previously failed result carries over as an invalid flag, so the entry shows as
            // failed before the user changes anything.
            if(this.currentResult == SurveyResults.Failed)
            {
                IsSurveyResponseValid = false;
            }
            
            if (Model.SurveyDisplayInd == SurveyDisplayIndicator.RouteStartup && m_SurveyCode != null)
            {
                // This changes the SurveyCode object itself, so MaxResponseLength and the Is*
                // properties, which read the code's type directly, also see YesNo for this entry.
                m_SurveyCode.TypeOfAnswer = SurveyAnswerType.YesNo;
            }

            // Lets bindings pick up the initial response values derived from Model.
            RaisePropertyChanged("NumericResponse");
            RaisePropertyChanged("YesNoNumericResponse");
            RaisePropertyChanged("AZNumericResponse");
            RaisePropertyChanged("YesNoResponse");
            
            RaisePropertyChanged("ListResponse");
        }
        #endregion

        #region Public Methods / Properties

        public MeterSurveyInfo Model { get; private set; }

        public SurveyCode SurveyCode {
            get { return m_SurveyCode; }
        }

        /// <summary>
        /// Compares only the two response strings with the snapshot, so a change to SurveyResult
        /// alone does not make the item dirty.
        /// </summary>
        public bool IsDirty
        {
            get 
            { 
                return (currentResponse != Model.SurveyResponse) || (currentFreeFormResponse != Model.SurveyFreeformResponse);
            }
        }

        /// <summary>
        /// Beep, Vibrate and Flash all read false when no survey code is configured.
        /// </summary>
        public bool Beep
        {
            get
            {
                return (SurveyCode != null && SurveyCode.EnableBeep);
            }
        }

        public bool Vibrate
        {
            get
            {
                return (SurveyCode != null && SurveyCode.EnableVibrate);
            }
        }

        public bool Flash
        {
            get
            {
                return (SurveyCode != null && SurveyCode.EnableFlash);
            }
        }

        public bool IsConfigurationValid
        {
            get 
            {
                // Route surveys take their prompt text from the Route, so they count as valid
                // without a survey code; any other survey type needs one.
                return IsRouteSurvey || (IsSystemSurvey && SurveyCode != null);
            }
        }

        public string SectionTitle
        {
            get 
            {
                // Example: position 2 of 5, answer required, indicator BeforeReading gives "Survey
                // 2 of 5 * (As Found)".
                string sectionTitle = string.Format("Survey {0} of {1}", m_ItemPosition, m_TotalItems);

                if (SurveyCode != null && SurveyCode.AnswerRequired)
                {
                    sectionTitle += " *";
                }

                // The indicator checks are separate ifs, but the indicator holds one value, so at
                // most one suffix is appended.
                if (Model.SurveyDisplayInd == SurveyDisplayIndicator.BeforeReading)
                {
                    sectionTitle += " (As Found)";
                }

                if (Model.SurveyDisplayInd == SurveyDisplayIndicator.AfterReading)
                {
                    sectionTitle += " (As Left)";
                }

                if (Model.SurveyDisplayInd == SurveyDisplayIndicator.ValidationFailure)
                {
                    sectionTitle += " (Audit)";
                }

                if (Model.SurveyDisplayInd == SurveyDisplayIndicator.RouteStartup)
                {
                    // A RouteStartup entry needs a non-null route here.
                    sectionTitle += " (Route: " + m_Route.DisplayId + ")";
                }
                                
                return sectionTitle;
            }
        }

        public bool IsRouteSurvey
        {
            get
            {
                return (Model.TypeOfSurvey == SurveyType.RouteSurvey1 || Model.TypeOfSurvey == SurveyType.RouteSurvey2);
            }
        }

        public bool IsSystemSurvey
        {
            get
            {
                // Exact complement of IsRouteSurvey: every type other than RouteSurvey1 and
                // RouteSurvey2 counts as a system survey.
                return (Model.TypeOfSurvey != SurveyType.RouteSurvey1 && Model.TypeOfSurvey != SurveyType.RouteSurvey2);
            }
        }

        public string Title
        {
            get 
            {
                if (IsRouteSurvey)
                {
                    return "";
                }

                return SurveyCode?.Title;
            }
        }

        public string ResponseTypeText
        {
            get 
            {
                // The label follows the effective TypeOfAnswer, including the route and startup
                // overrides. Its character counts match MaxResponseLength: 2 for SystemSurvey1 and
                // 2, 1 for SystemSurvey3 and 4, and 40 for freeform.
                switch (TypeOfAnswer)
                {
                    case SurveyAnswerType.AlphaNumeric:

                        if (m_SurveyCode != null)
                        {
                            if ((m_SurveyCode.SurveyType == SurveyType.SystemSurvey1) || (m_SurveyCode.SurveyType == SurveyType.SystemSurvey2))
                                return "Response:(2 characters freeform)";

                            if ((m_SurveyCode.SurveyType == SurveyType.SystemSurvey3) || (m_SurveyCode.SurveyType == SurveyType.SystemSurvey4))
                                return "Response:(1 character freeform)";

                            return "Response:";
                        }

                        return "Response:";
                    case SurveyAnswerType.Freeform:
                        return "Response:(40 characters freeform)";
                    case SurveyAnswerType.List:
                        return "Response:(List)";
                    case SurveyAnswerType.Numeric:
                        return "Response:(0-9)";
                    case SurveyAnswerType.YesNo:
                        return "Response:(Yes/No)";
                    case SurveyAnswerType.YesNoOrNumeric:
                        return "Response:(Yes/No 0-9)";
                    case SurveyAnswerType.AZ09:
                        return "Response:(A-Z/0-9)";
                    default:
                        return "Response:";
                }                
            }
        }

        public string Prompt1
        {
            get 
            {
                // Route surveys take their prompt from the matching text on the Route rather than
                // from the survey code.
                if (Model.TypeOfSurvey == SurveyType.RouteSurvey1)
                {
                    return m_Route.RouteSurveyText1;
                }
                else if (Model.TypeOfSurvey == SurveyType.RouteSurvey2)
                {
                    return m_Route.RouteSurveyText2;
                }
                else
                {
                    return SurveyCode?.Prompt1;
                }
            }
        }

        public string Prompt2
        {
            get 
            {
                if (IsRouteSurvey)
                {
                    return "";
                }

                return SurveyCode?.Prompt2;
            }
        }

        public bool AnswerRequired
        {
            get 
            {
                return SurveyCode != null && SurveyCode.AnswerRequired;
            }
        }

        public SurveyAnswerType TypeOfAnswer
        {
            get
            {
                // The checks run in priority order: the route-survey parameter applies first, then
                // route startup uses YesNo, then the survey code. A missing code falls back
                // to YesNoOrNumeric.
                if (IsRouteSurvey && m_allowAZ09ForRouteSurveyResponse == 0)   //Allow yes/no or Numeric for the route survey response
                {
                    return SurveyAnswerType.YesNoOrNumeric;
                }
                else if (IsRouteSurvey && m_allowAZ09ForRouteSurveyResponse == 1)  //Allow only AZ09 by the response for route survey
                {
                    return SurveyAnswerType.AZ09;
                }
                else if (Model.SurveyDisplayInd == SurveyDisplayIndicator.RouteStartup)
                {
                    return SurveyAnswerType.YesNo;
                }
                // Example: a RouteSurvey2 item with the parameter at 2 matches neither route
                // branch; if its indicator isn't RouteStartup and no code was found, the answer
                // type is YesNoOrNumeric.
                if (SurveyCode == null)
                {
                    return SurveyAnswerType.YesNoOrNumeric;
                }
                else
                {
                    return SurveyCode.TypeOfAnswer;
                }
            }
        }

        /// <summary>
        /// Reads the survey code's own TypeOfAnswer instead of the TypeOfAnswer property, so the
        /// route-survey parameter has no effect here while the RouteStartup YesNo set in the
        /// constructor does. Any case not matched below, including a null code or an AlphaNumeric
        /// code for another survey type, falls through to 40.
        /// </summary>
        public int MaxResponseLength
        {
            get 
            {
                if (m_SurveyCode != null)
                {
                    if (m_SurveyCode.TypeOfAnswer == SurveyAnswerType.Freeform)
                    {
                        return 40;
                    }
                    else
                    {
                        if (m_SurveyCode.TypeOfAnswer == SurveyAnswerType.AlphaNumeric)
                        {
                            //NOT Connected System Survey1 and System Survey2 also have this property
                            //so it needs to be compared against another variable
                            if (m_SurveyCode.SurveyType == SurveyType.SystemSurvey1)
                            {
                                return 2;
                            }
                            else if (m_SurveyCode.SurveyType == SurveyType.SystemSurvey2)
                            {
                                return 2;
                            }
                            else if (m_SurveyCode.SurveyType == SurveyType.SystemSurvey3)
                            {
                                return 1;
                            }
                            else if (m_SurveyCode.SurveyType == SurveyType.SystemSurvey4)
                            {
                                return 1;
                            }
                        }
                    }
                }

                return 40;
            }
        }

        /// <summary>
        /// Reverts Model to the snapshot from the constructor or the last SetCurrentValues or
        /// Update. Only a NotPerformed result forces the valid flag back to true; other restored
        /// results leave the flag as it was.
        /// </summary>
        public void RestoreSurveyResults()
        {
            Model.SurveyFreeformResponse = currentFreeFormResponse;
            Model.SurveyResponse = currentResponse;
            Model.SurveyResult = currentResult;

            if(Model.SurveyResult == SurveyResults.NotPerformed)
            {
                IsSurveyResponseValid = true; // If the result is NotPerformed force this because the result state may have failed and values have just been cleared.
            }
        }

        /// <summary>
        /// Derives the result without rerunning validation. An empty response and empty freeform
        /// text give NotPerformed; otherwise the current IsSurveyResponseValid flag picks Failed or
        /// Passed. For example, response "N" with the flag false gives Failed.
        /// </summary>
        public void SetSurveyResult()
        {
            if (string.IsNullOrEmpty(Model.SurveyResponse) && string.IsNullOrEmpty(Model.SurveyFreeformResponse))
            {
                Model.SurveyResult = SurveyResults.NotPerformed;
            }
            else
            {
                if (!IsSurveyResponseValid)
                {
                    Model.SurveyResult = SurveyResults.Failed;
                }
                else
                {
                    Model.SurveyResult = SurveyResults.Passed;
                }
            }
        }

        public bool IsSurveyResponseValid
        {
            get
            {
                return m_IsSurveyResponseValid;
            }
            set
            {
                Set("IsSurveyResponseValid", ref m_IsSurveyResponseValid, value);
            }
        }

        /// <summary>
        /// Called by ValidateEntry when a non-freeform response becomes empty, so emptying a
        /// response also resets the result.
        /// </summary>
        public void ClearSurveyResponse()
        {
            Model.SurveyResponse = null;
            Model.SurveyFreeformResponse = null;
            Model.SurveyResult = SurveyResults.NotPerformed;
        }

        public bool IsYesNoNumeric
        {
            get
            {
                // Unlike TypeOfAnswer, this skips the RouteStartup check and reads the survey
                // code's type directly after the route check.
                if (IsRouteSurvey && m_allowAZ09ForRouteSurveyResponse == 0)
                {
                    return true;
                }
                
                if (SurveyCode == null)
                {
                    return false;
                }
                else
                {
                    return (SurveyCode.TypeOfAnswer == SurveyAnswerType.YesNoOrNumeric);
                }
            }
        }

        public bool IsAZNumeric
        {
            get
            {
                // True only for route surveys with the parameter at 1, matching the AZ09 branch of
                // TypeOfAnswer.
                if (IsRouteSurvey && m_allowAZ09ForRouteSurveyResponse == 1)
                {
                    return true;
                }                
                return false;
            }
         }

        public bool IsAlphaNumeric
        {
            get
            {
                // IsAlphaNumeric, IsFreeform, IsList, IsNumeric and IsYesNo share one pattern:
                // false for route surveys or a missing code, otherwise a comparison with the
                // code's answer type.
                if (IsRouteSurvey)
                {
                    return false;
                }

                if (SurveyCode == null)
                {
                    return false;
                }
                else
                {
                    return (SurveyCode.TypeOfAnswer == SurveyAnswerType.AlphaNumeric);
                }
            }
        }

        public bool IsFreeform
        {
            get
            {
                if(IsRouteSurvey)
                {
                    return false;
                }

                if (SurveyCode == null)
                {
                    return false;
                }
                else
                {
                    return (SurveyCode.TypeOfAnswer == SurveyAnswerType.Freeform);
                }
            }
        }

        public bool IsList
        {
            get
            {
                if (IsRouteSurvey)
                {
                    return false;
                }

                if (SurveyCode == null)
                {
                    return false;
                }
                else
                {
                    return (SurveyCode.TypeOfAnswer == SurveyAnswerType.List);
                }
            }
        }

        public bool IsNumeric
        {
            get
            {
                if (IsRouteSurvey)
                {
                    return false;
                }

                if (SurveyCode == null)
                {
                    return false;
                }
                else
                {
                    return (SurveyCode.TypeOfAnswer == SurveyAnswerType.Numeric);
                }
            }
        }

        public bool IsYesNo
        {
            get
            {
                if (IsRouteSurvey)
                {
                    return false;
                }

                if (SurveyCode == null)
                {
                    return false;
                }
                else
                {
                    return (SurveyCode.TypeOfAnswer == SurveyAnswerType.YesNo);
                }
            }
        }

        public YesNoNumeric YesNoNumericResponse
        {
            get
            {
                YesNoNumeric result = YesNoNumeric.NoAnswer;

                // The stored text is mapped back to the enum through its description; empty text
                // reads as NoAnswer.
                if (!String.IsNullOrEmpty(Model.SurveyResponse))
                {
                    result = Model.SurveyResponse.GetEnumByDescription<YesNoNumeric>();
                }
                
                return result;
            }
            set
            {
                // Writes are dropped without any notification unless the effective answer type is
                // YesNoOrNumeric.
                if (TypeOfAnswer == SurveyAnswerType.YesNoOrNumeric)
                {
                    if (value == YesNoNumeric.NoAnswer)
                    {
                        // ValidateEntry then turns this empty string into a null response with a
                        // NotPerformed result.
                        Model.SurveyResponse = String.Empty;
                    }
                    else
                    {
                        Model.SurveyResponse = value.GetEnumDisplayText<YesNoNumeric>();
                    }

                   ValidateEntry();

                    RaisePropertyChanged("YesNoNumericResponse");
                }
            }
        }

        public Numeric NumericResponse
        {
            get
            {
                Numeric result = Numeric.NoAnswer;

                if (!String.IsNullOrEmpty(Model.SurveyResponse))
                {
                    result = Model.SurveyResponse.GetEnumByDescription<Numeric>();
                }

                return result;
            }
            set
            {
                // Same pattern as YesNoNumericResponse, gated on the Numeric answer type.
                if (TypeOfAnswer == SurveyAnswerType.Numeric)
                {
                    if (value == Numeric.NoAnswer)
                    {
                        Model.SurveyResponse = String.Empty;
                    }
                    else
                    {
                        Model.SurveyResponse = value.GetEnumDisplayText<Numeric>();
                    }

                    ValidateEntry();
                    RaisePropertyChanged("NumericResponse");
                }
            }
        }

        public string AZNumericResponse
        {
            get
            {
                string result = "";

                if (!String.IsNullOrEmpty(Model.SurveyResponse))
                {
                    result = Model.SurveyResponse;
                }

                return result;
            }
            set
            {
                // Only a route survey with the parameter at 1 reaches AZ09.
                if (TypeOfAnswer == SurveyAnswerType.AZ09)
                {
                    if (string.IsNullOrEmpty(value))
                    {
                        Model.SurveyResponse = string.Empty;
                    }
                    else
                    {
                        // The value is uppercased and then trimmed, so " ab1 " is stored as "AB1";
                        // a string of spaces passes the empty check but is stored as an empty
                        // string.
                        Model.SurveyResponse = value.ToUpper().Trim();
                    }

                    ValidateEntry();
                    RaisePropertyChanged("AZNumericResponse");
                }
            }
        }

        public YesNo YesNoResponse
        {
            get
            {
                YesNo result = YesNo.NoAnswer;

                //Default YN
                if (m_defaultYNResponseSet && !string.IsNullOrEmpty(Model.SurveyExpectedResponse))
                {
                    // Example: with the parameter on, expected "y" and no response, the getter
                    // reads Yes; expected "N" or any other non-empty text reads No. A stored
                    // response overrides this default, and the getter never writes the default to
                    // Model.
                    if (Model.SurveyExpectedResponse.ToUpper().CompareTo("Y") == 0)
                        result = YesNo.Yes;
                    else
                        result = YesNo.No;
                }

                if (!String.IsNullOrEmpty(Model.SurveyResponse))
                {
                    result = Model.SurveyResponse.GetEnumByDescription<YesNo>();
                }

                return result;
            }
            set 
            {
                // Writes are dropped unless the effective answer type is YesNo.
                if (TypeOfAnswer == SurveyAnswerType.YesNo)
                {
                    if (value == YesNo.NoAnswer)
                    {
                        Model.SurveyResponse = String.Empty;
                    }
                    else
                    {
                        Model.SurveyResponse = value.GetEnumDisplayText<YesNo>();
                    }

                    ValidateEntry();
                    RaisePropertyChanged("YesNoResponse");
                }
            }
        }        

        public List<SurveyResponseCode> SurveyResponseCodes
        {
            get
            {
                // Same list instance filled in the constructor; Response_PropertyChanged searches
                // it for other checked codes.
                return m_ListSurveyResponses;
            }           
        }

        /// <summary>
        /// Holds the filtered response codes for list answers and stays null otherwise, which
        /// GroupCodes treats as no codes.
        /// </summary>
        public List<INestedCodes> Codes { get; set; }

        public List<INestedCodes> GroupedCodes
        {
            get
            {
                // Rebuilt on every read. Each rebuild re-marks Checked flags, rebuilds submenus
                // and runs ValidateEntry, so reading it can change Model and
                // IsSurveyResponseValid.
                return GroupCodes(Codes);
            }
        }

        /// <summary>
        /// Walks the codes in order. A code whose SubMenuLevelIndicator is "**" becomes a main
        /// menu, and the run of following codes with the same MainMenuLevelIndicator and a
        /// non-empty submenu indicator go into its SubmenuItems instead of the top-level list.
        /// Example: index 0 ("**", main 1), indexes 1 and 2 (main 1, sub set), index 3 (main 2):
        /// the inner loop stops at x = 3, k becomes 2, the for loop's k++ moves to 3, and the
        /// result holds codes 0 and 3.
        /// </summary>
        private List<INestedCodes> GroupCodes(List<INestedCodes> codes)
        {
            List<INestedCodes> groupedCodes = new List<INestedCodes>();
            
            if (codes != null)
            {
                int count = codes.Count;

                for (int k = 0; k < count; k++)
                {
                    codes[k].Checked = codes[k].Code == Model.SurveyResponse;
                    groupedCodes.Add(codes[k]);

                    if (codes[k].SubMenuLevelIndicator == "**")
                    {
                        // Clearing first keeps repeated reads of GroupedCodes from appending the
                        // same submenu items again.
                        codes[k].SubmenuItems?.Clear();
                        int mainMenu = codes[k].MainMenuLevelIndicator;
                        int x = k + 1;

                        while (x < count && codes[x].MainMenuLevelIndicator == mainMenu && codes[x].SubMenuLevelIndicator != string.Empty)
                        {
                            codes[x].Checked = codes[x].Code == Model.SurveyResponse;
                            codes[k].SubmenuItems.Add(codes[x]);
                            // Sub menu items keep a reference to their main menu item so that selecting a
                            // sub menu list item keeps the user within the list page.
                            codes[x].ParentCode = codes[k];
                            x++;
                        }

                        // x ends one past the last sub item; stepping back one lets the for loop's
                        // k++ land on the first code after the group.
                        k = x = (x - 1);
                    }
                }
            }

            ValidateEntry();
            return groupedCodes;
        }

        public string ListResponse
        {
            get
            {
                return Model.SurveyResponse;
            }
            set
            {
                // Gated on List. Unlike the other typed setters it raises no notification itself;
                // Response_PropertyChanged raises ListResponse after changing it.
                if (TypeOfAnswer == SurveyAnswerType.List)
                {
                    Model.SurveyResponse = value;
                    ValidateEntry();
                }
            }
        }

        public double ListHeight
        {
            get
            {
                // Each top-level code adds 40 to a base of 10, and an expanded main menu adds 40
                // per submenu item. Example: three grouped codes, one of them expanded with two
                // sub items, gives 10 + 3×40 + 2×40 = 210. Reading it goes through GroupedCodes,
                // so it also regroups and revalidates.
                double height = 10;

                foreach (INestedCodes code in GroupedCodes)
                {
                    height += 40;

                    if (code.ExpandCodesFlag)
                    {
                        if (code.IsMainMenuGroup)
                        {
                            height += 40 * code.SubmenuItems.Count;
                        }
                    }
                }

                return height;
            }
        }

        #endregion

        #region internal methods
        /// <summary>
        /// This method returns only the "Route(activity) survey + route + System(meter) Survey 1" or Route(activity) survey + route + System(meter) Survey 2"
        /// </summary>
        /// <param name="codes">List of all the System(meter) survey response codes</param>
        /// <param name="surveyType">Route(activity) +  route  + System(meter) Survey 1 or  Route(activity) +  route  + System(meter) Survey 2</param>
        /// <returns>List of codes which are valid for the given survey type</returns>
        public List<SurveyResponseCode> GetSurveyResponseCodes(List<SurveyResponseCode> codes, SurveyType surveyType)
        {
            List<SurveyResponseCode> filteredCodes = new List<SurveyResponseCode>();

            foreach (SurveyResponseCode codeItem in codes)
            {
                // The code is marked checked even when the filter below leaves it out, and before
                // this item's handler is attached to it.
                if (codeItem.Code == currentResponse)
                {
                    codeItem.Checked = true;
                }

                if (surveyType == SurveyType.SystemSurvey1 && codeItem.ValidForSurvey1)
                {
                    filteredCodes.Add(codeItem);
                    // Only codes that pass the filter are subscribed, so toggling Checked on them
                    // drives ListResponse through Response_PropertyChanged.
                    codeItem.PropertyChanged += Response_PropertyChanged;
                }
                else if (surveyType == SurveyType.SystemSurvey2 && codeItem.ValidForSurvey2)
                {
                    filteredCodes.Add(codeItem);
                    codeItem.PropertyChanged += Response_PropertyChanged;
                }
            }

            return filteredCodes;
        }

        /// <summary>
        /// Keeps the list to a single selection. Checking a new non-blank code makes it the
        /// response and unchecks the first other checked code found; unchecking the selected code
        /// clears the response. When that unchecking write raises Checked again, the re-entry
        /// matches neither branch because the code is unchecked and isn't the response.
        /// ListResponse writes only take effect while TypeOfAnswer is List.
        /// </summary>
        internal void Response_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName.Equals("Checked"))
            {
                /// Has to be some selection to be allowed
                var item = (SurveyResponseCode)sender;
                if(!string.IsNullOrWhiteSpace(item.Code) 
                    && ListResponse != item.Code 
                    && item.Checked)
                {
                    ListResponse = item.Code;

                    // Uncheck the rest
                    var otherItem = SurveyResponseCodes
                        .Where(responseItem => 
                                responseItem.Checked && responseItem.Code != ListResponse)
                                .FirstOrDefault();

                    if (otherItem != null)
                    {
                        otherItem.Checked = false;
                    }
                }
                else if (!item.Checked && ListResponse == item.Code)
                {
                    ListResponse = "";

                    // Uncheck the rest
                    var otherItem = SurveyResponseCodes
                        .Where(responseItem => !responseItem.Checked && responseItem.Code == ListResponse).FirstOrDefault();

                    if (otherItem != null)
                    {
                        otherItem.Checked = false;
                    }
                }

                RaisePropertyChanged("ListResponse");
            }

            // ListHeight depends on each code's ExpandCodesFlag, so bindings are told to re-read
            // it.
            if (e.PropertyName.Equals("ExpandCodesFlag"))
            {
                RaisePropertyChanged("ListHeight");
            }
        }

        /// <summary>
        /// Validate the response for the Light survey
        /// </summary>
        private void ValidateEntry()
        {
            // The flag is reset first. An empty response for any type other than AlphaNumeric or
            // Freeform is cleared to null with NotPerformed instead of being validated, which
            // leaves the flag true. For example, a YesNo answer set to NoAnswer ends up
            // NotPerformed and valid.
            IsSurveyResponseValid = true;

            if (String.IsNullOrEmpty(Model.SurveyResponse) && !IsAlphaNumeric && !IsFreeform)
            {
                ClearSurveyResponse();
            }
            else
            {
                IsSurveyResponseValid = this.ValidateSurvey(Model);
            }

            RaisePropertyChanged("IsSurveyResponseValid");
        }
        #endregion

        #region Methods

        /// <summary>
        /// Makes the current Model values the new baseline for IsDirty and RestoreSurveyResults.
        /// </summary>
        public void SetCurrentValues()
        {
            currentFreeFormResponse = Model.SurveyFreeformResponse;
            currentResponse = Model.SurveyResponse;
            currentResult = Model.SurveyResult;
        }

        /// <summary>
        /// Copies only the three response fields, then rebaselines, so IsDirty reads false
        /// afterwards and a later restore returns to these values; no validation runs and no
        /// property change is raised.
        /// </summary>
        public void Update(MeterSurveyInfo newValues)
        {
            Model.SurveyFreeformResponse = newValues.SurveyFreeformResponse;
            Model.SurveyResponse = newValues.SurveyResponse;
            Model.SurveyResult = newValues.SurveyResult;
            SetCurrentValues();
        } 

        /// <summary>
        /// Returns validity and also writes SurveyResult into the passed record. Route surveys
        /// always pass. Otherwise, when a code exists with an answer type other than Freeform or
        /// AlphaNumeric, the response must equal SurveyExpectedResponse exactly, including case, so
        /// "y" against "Y" fails. With no code, or a Freeform or AlphaNumeric one, any input is
        /// valid.
        /// </summary>
        public bool ValidateSurvey(MeterSurveyInfo surveyInfo)
        {
            bool surveyResult = false;

            if (surveyInfo.TypeOfSurvey == SurveyType.RouteSurvey1 || surveyInfo.TypeOfSurvey == SurveyType.RouteSurvey2)
            {
                surveyResult = true;
                surveyInfo.SurveyResult = SurveyResults.Passed;// This happens after the route is started
            }
            else
            {
                bool surveyAnwserRestriction = false;

                SurveyCode surveyCode = m_Repository.GetSurveyCode(surveyInfo);

                //Light surveys can have any value
                if (surveyCode != null && surveyCode.TypeOfAnswer != SurveyAnswerType.Freeform && surveyCode.TypeOfAnswer != SurveyAnswerType.AlphaNumeric)
                {
                    surveyAnwserRestriction = true;
                }

                if (surveyAnwserRestriction)
                {
                    //Valid Answer is required
                    if (surveyInfo.SurveyExpectedResponse == surveyInfo.SurveyResponse)
                    {
                        surveyResult = true;
                        surveyInfo.SurveyResult = SurveyResults.Passed;
                    }
                    else
                    {
                        surveyResult = false;
                        surveyInfo.SurveyResult = SurveyResults.Failed;
                    }
                }
                else
                {
                    //Any value works, but if entered Passed
                    surveyResult = true;

                    // The result becomes Passed only when something was entered; with both strings
                    // empty it is left as it was.
                    if (!(string.IsNullOrEmpty(surveyInfo.SurveyResponse)) || !(string.IsNullOrEmpty(surveyInfo.SurveyFreeformResponse)))
                    {
                        surveyInfo.SurveyResult = SurveyResults.Passed;
                    }
                }
            }

            return surveyResult;
        }

        #endregion
    }
    #endregion
}
