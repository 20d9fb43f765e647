/*
 * Wraps one meter survey record as a bindable item that picks the answer keypad, builds the title
 * and prompts, and validates what the user enters. The constructor looks up the survey code,
 * builds the response-code list for list surveys, and snapshots the record's response, free-form
 * response and result into working fields. The typed response setters write into Model, then
 * ValidateEntry either clears the entry or calls ValidateSurvey, which also sets the record's
 * result. RestoreSurveyResults, SetCurrentValues and Update move values between Model and the
 * snapshot so a caller can discard or keep edits, and IsDirty compares the two.
 */
using GalaSoft.MvvmLight;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Implementations;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.AppControllers;
using Galrivan.Mobile.Field.Common.CoreApplication.Constants;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
    public class SurveyItem : EntityBase
    {
        IRepository m_Repository = null;
        /// <summary>
        /// Looked up once in the constructor by survey type. The code checks it for null before
        /// each use; the list branch in the constructor reaches it only after IsList has already
        /// ruled null out.
        /// </summary>
        SurveyCode m_SurveyCode = null;
        /// <summary>
        /// Read only for route surveys and the Route display indicator, to supply the route prompt
        /// texts and the section title suffix.
        /// </summary>
        Route m_Route;
        /// <summary>
        /// Position and total are shown only in SectionTitle, as "Survey {position} of {total}".
        /// </summary>
        int m_ItemPosition = 1;
        int m_TotalItems = 1;
        bool m_IsSurveyResponseValid = true;
        /// <summary>
        /// When true, YesNoResponse shows the record's expected answer as the choice until the user
        /// answers.
        /// </summary>
        bool m_defaultYNResponseSet;

        /// <summary>
        /// Response codes for a list survey; empty for every other survey. Each kept code has
        /// Response_PropertyChanged attached, so checking it updates ListResponse.
        /// </summary>
        internal List<SurveyResponseCode> m_ListSurveyResponses = null;

        /// <summary>
        /// Snapshot of the record as loaded or last committed. RestoreSurveyResults writes these
        /// back, and IsDirty compares only the two response texts against it.
        /// </summary>
        string currentResponse = null;
        string currentFreeFormResponse = null;
        SurveyResults currentResult = SurveyResults.NotCompleted;

        #region Constructors
        public SurveyItem(IRepository repository, int position, int total, MeterSurveyInfo model, Route route)
        {
            m_Repository = repository;
            m_SurveyCode = repository.GetSurveyCodeBySurveyType(model.TypeOfSurvey);
            m_Route = route;
            m_ItemPosition = position;
            m_TotalItems = total;
            Model = model;
            // false is passed as the default value for this parameter.
            m_defaultYNResponseSet = AppDataController.Instance.GetHandheldParameterValue<bool>(DataCollectorParameterNames.YNresponse, false);
            m_ListSurveyResponses = new List<SurveyResponseCode>();
            // IsList is false when no survey code was found, so the switch below never
            // dereferences null. Survey types other than the two system ones leave the list empty.
            if (IsList)
            {
                List<SurveyResponseCode> responsecodes = repository.AllSurveyResponseCodes;
                switch (m_SurveyCode.SurveyType)
                {
                    case SurveyType.System1:
                        m_ListSurveyResponses = GetSurveyResponseCodes(responsecodes, SurveyType.System1);
                        break;
                    case SurveyType.System2:
                        m_ListSurveyResponses = GetSurveyResponseCodes(responsecodes, SurveyType.System2);
                        break;
                }
                // ToList copies references, so Codes and SurveyResponseCodes hold the same objects
                // and a Checked change shows in both. For non-list surveys Codes stays null, which
                // GroupCodes treats as an empty list.
                Codes = m_ListSurveyResponses.ToList<INestedCodes>();
            }

            //store current values from meter survey into working variables

            currentResponse = model.SurveyResponse;
            currentFreeFormResponse = model.SurveyFreeformResponse;
            currentResult = model.SurveyResult;

            // A record saved as Invalid reopens with the validity flag already false, so the error
            // shows without re-validating.
            if (currentResult == SurveyResults.Invalid)
            {
                IsSurveyResponseValid = false;
            }

            if(Model.SurveyDisplayInd == SurveyDisplayIndicator.Route && m_SurveyCode != null)
            {
                // This changes the SurveyCode object itself, so readers that use the raw code
                // instead of TypeOfAnswer, such as IsYesNo and MaxResponseLength, also see YesNo
                // for a Route display.
                m_SurveyCode.TypeOfAnswer = SurveyAnswerType.YesNo;
            }

            //notify that properties have changed so UI can update
            RaisePropertyChanged(() => NumericResponse);
            RaisePropertyChanged(() => YesNoNumericResponse);
            RaisePropertyChanged(() => YesNoResponse);
            RaisePropertyChanged(() => ListResponse);
        }
        #endregion

        #region Public Properties
        public MeterSurveyInfo Model { get; private set; }

        public SurveyCode SurveyCode 
        {
            get { return m_SurveyCode; }
        }

        public bool IsDirty
        {
            // True when either response text differs from the snapshot; a change in SurveyResult
            // alone does not count.
            get { return (currentResponse != Model.SurveyResponse || currentFreeFormResponse != Model.SurveyFreeformResponse); }
        }

        public bool Beep
        {
            // Beep, Vibrate and Flash are all false when no survey code was found.
            get { return SurveyCode != null && SurveyCode.EnableBeep; }
        }

        public bool Vibrate
        {
            get { return SurveyCode != null && SurveyCode.EnableVibrate; }
        }

        public bool Flash
        {
            get { return SurveyCode != null && SurveyCode.EnableFlash; }
        }

        public bool IsConfigurationValid
        {
            // Return TRUE if the defined survey is a Route or if it's a System Survey and the 
            // Survey Code matches one that was downloaded from the server. We don't
            // want to allow the user to proceed if we don't have an assoicated SurveyCode.
            get { return IsRouteSurvey || (IsSystemSurvey && SurveyCode != null); }
        }

        public string SectionTitle
        {
            get
            {
                // Example: position 2 of 5, an answer required and an As Left display give "Survey
                // 2 of 5 * (As Left)".
                String Title = String.Format("Survey {0} of {1}", m_ItemPosition, m_TotalItems);

                if (SurveyCode != null && SurveyCode.AnswerRequired)
                {
                    Title += " *";
                }

                switch (Model.SurveyDisplayInd)
                {
                    case SurveyDisplayIndicator.AsFound:
                        {
                            Title += " (As Found)";
                            break;
                        }
                    case SurveyDisplayIndicator.AsLeft:
                        {
                            Title += " (As Left)";
                            break;
                        }
                    case SurveyDisplayIndicator.Audit:
                        {
                            Title += " (Audit)";
                            break;
                        }
                    case SurveyDisplayIndicator.Route:
                        {
                            // Dereferences m_Route, so a Route display needs a route passed to the
                            // constructor.
                            Title += String.Format(" (Route: {0})", m_Route.DisplayId);
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }

                return Title;
            }
        }

        public bool IsRouteSurvey
        {
            get
            {
                // Route1 and Route2 are the only route types; IsSystemSurvey is its exact
                // complement, so each record is exactly one of the two.
                return Model.TypeOfSurvey == SurveyType.Route1 || Model.TypeOfSurvey == SurveyType.Route2;
            }
        }

        public bool IsSystemSurvey
        {
            get { return Model.TypeOfSurvey != SurveyType.Route1 && Model.TypeOfSurvey != SurveyType.Route2; }
        }

        public string Title
        {
            get
            {
                if (IsRouteSurvey)
                {
                    return string.Empty;
                }

                // Null rather than empty when no survey code was found.
                return SurveyCode?.Title;
            }
        }

        public string ResponseTypeText
        {
            get
            {
                // Uses TypeOfAnswer rather than the raw code, so route surveys read Yes/No or
                // Yes/No 0-9 here. The Any texts match MaxResponseLength: 2 characters for System1
                // and System2, 1 for System3 and System4.
                switch (TypeOfAnswer)
                {
                    case SurveyAnswerType.Any:
                    {
                        if (m_SurveyCode != null)
                        {
                            if (m_SurveyCode.SurveyType == SurveyType.System1 || m_SurveyCode.SurveyType == SurveyType.System2)
                            {
                                return "Response:(2 characters freeform)";
                            }
                            if (m_SurveyCode.SurveyType == SurveyType.System3 || m_SurveyCode.SurveyType == SurveyType.System4)
                            {
                                return "Response:(1 character freeform)";
                            }
                        }
                        
                        // Any on another survey type, or with no code, gets no length hint, and
                        // MaxResponseLength gives it 40.
                        return "Response:";
                    }    
                    case SurveyAnswerType.Freeform:
                    {
                        return "Response:(40 characters freeform)";
                    }    
                    case SurveyAnswerType.List:
                    {
                        return "Response:(List)";
                    }
                    case SurveyAnswerType.Numeric:
                    {
                        return "Response:(0-9)";
                    }
                    case SurveyAnswerType.YesNo:
                    {
                        return "Response:(Yes/No)";
                    }
                    case SurveyAnswerType.YesNoNumeric:
                    {
                        return "Response:(Yes/No 0-9)";
                    }
                    default:
                    {
                        return "Response:";
                    }
                }
            }
        }

        public string Prompt1
        {
            get
            {
                // Route surveys take their prompt from the route; all other surveys take it from
                // the survey code, null if none was found.
                switch (Model.TypeOfSurvey)
                {
                    case SurveyType.Route1:
                    {
                        return m_Route.RouteSurveyText1;
                    }
                    case SurveyType.Route2:
                    {
                        return m_Route.RouteSurveyText2;
                    }
                    default:
                    {
                        return SurveyCode?.Prompt1;
                    }
                }
            }
        }

        public string Prompt2
        {
            get
            {
                if (IsRouteSurvey)
                {
                    return string.Empty;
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
                // Order matters: the Route display wins over the survey type, so a route survey on
                // a Route display answers Yes/No, not Yes/No/digit. A missing code falls back to
                // Yes/No/digit instead of failing.
                if(Model.SurveyDisplayInd == SurveyDisplayIndicator.Route)
                {
                    return SurveyAnswerType.YesNo;
                }

                if (IsRouteSurvey)
                {
                    return SurveyAnswerType.YesNoNumeric;
                }

                if (SurveyCode == null)
                {
                    return SurveyAnswerType.YesNoNumeric;
                }

                return SurveyCode.TypeOfAnswer;
            }
        }

        public int MaxResponseLength
        {
            get
            {
                // Reads the raw code, not TypeOfAnswer. Example: an Any code on System3 gives 1
                // and on System1 gives 2; an Any code on another type, any other answer type, or
                // no code gives 40.
                if (m_SurveyCode != null)
                {
                    if (m_SurveyCode.TypeOfAnswer == SurveyAnswerType.Freeform)
                    {
                        return 40;
                    }
                                        
                    if(m_SurveyCode.TypeOfAnswer == SurveyAnswerType.Any)
                    {
                        if (m_SurveyCode.SurveyType == SurveyType.System1 || m_SurveyCode.SurveyType == SurveyType.System2)
                        {
                            return 2;
                        }
                        if (m_SurveyCode.SurveyType == SurveyType.System3 || m_SurveyCode.SurveyType == SurveyType.System4)
                        {
                            return 1;
                        }
                    }
                }

                return 40;
            }
        }

        #endregion

        #region Public Methods
        public void RestoreSurveyResults()
        {
            // Puts the snapshot back, discarding edits made since the constructor,
            // SetCurrentValues or Update last took it.
            Model.SurveyFreeformResponse = currentFreeFormResponse;
            Model.SurveyResponse = currentResponse;
            Model.SurveyResult = currentResult;

            // Only a NotCompleted result resets the flag; restoring Invalid or Complete leaves it
            // as the last validation set it.
            if(Model.SurveyResult == SurveyResults.NotCompleted)
            {
                IsSurveyResponseValid = true;
            }
        }

        public void SetSurveyResult()
        {
            // Checks run in this order: an empty response with empty free-form text is
            // NotCompleted even when the flag is false; only a non-empty entry can become Invalid
            // or Complete.
            if (String.IsNullOrEmpty(Model.SurveyResponse) && String.IsNullOrEmpty(Model.SurveyFreeformResponse))
            {
                Model.SurveyResult = SurveyResults.NotCompleted;
            }
            else if (IsSurveyResponseValid == false)
            {
                Model.SurveyResult = SurveyResults.Invalid;
            }
            else
            {
                Model.SurveyResult = SurveyResults.Complete; 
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
                Set(ref m_IsSurveyResponseValid, value);
            }
        }

        public void ClearSurveyResponse()
        {
            // Both texts become null, so a snapshot that held an empty string still makes IsDirty
            // true.
            Model.SurveyResponse = null;
            Model.SurveyFreeformResponse = null;
            Model.SurveyResult = SurveyResults.NotCompleted;
        }
        #endregion

        #region YesNoNumeric
        /// <summary>
        /// Route surveys take the yes/no/digit keypad, whatever the survey code says, unless shown on a Route display.
        /// </summary>
        public bool IsYesNoNumeric
        {
            get
            {
                if (IsRouteSurvey)
                {
                    // For a route survey this follows TypeOfAnswer, so it is false on a Route
                    // display, where IsYesNo is true instead.
                    return TypeOfAnswer == SurveyAnswerType.YesNoNumeric;
                }

                if (SurveyCode == null)
                {
                    return false;
                }

                return (SurveyCode.TypeOfAnswer == SurveyAnswerType.YesNoNumeric);
            }
        }

        public bool IsAlphaNumeric
        {
            get
            {
                // Like the other Is flags below it, route surveys and missing codes give false,
                // and the raw code's answer type decides otherwise.
                if (IsRouteSurvey)
                {
                    return false;
                }

                if (SurveyCode == null)
                {
                    return false;
                }

                return (SurveyCode.TypeOfAnswer == SurveyAnswerType.Any);
            }
        }

        public bool IsFreeform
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

                return (SurveyCode.TypeOfAnswer == SurveyAnswerType.Freeform);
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

                return (SurveyCode.TypeOfAnswer == SurveyAnswerType.List);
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
                        
                return (SurveyCode.TypeOfAnswer == SurveyAnswerType.Numeric);
            }
        }

        public bool IsYesNo
        {
            get
            {
                if (IsRouteSurvey)
                {
                    return TypeOfAnswer == SurveyAnswerType.YesNo;
                }

                if (SurveyCode == null)
                {
                    return false;
                }

                return (SurveyCode.TypeOfAnswer == SurveyAnswerType.YesNo);
            }
        }

        public YesNoNumeric YesNoNumericResponse
        {
            get
            {
                YesNoNumeric retVal = YesNoNumeric.Undefined;

                // Maps the stored text back to the enum by its description; an empty response
                // reads as Undefined.
                if (!String.IsNullOrEmpty(Model.SurveyResponse))
                {
                    retVal = EnumHelper.GetEnumByDescription<YesNoNumeric>(Model.SurveyResponse);
                }

                return retVal;
            }
            set
            {
                // Writes are dropped, with no notification, when the answer type is not
                // Yes/No/digit; the other typed setters follow the same rule for their own type.
                if (TypeOfAnswer == SurveyAnswerType.YesNoNumeric)
                {
                    // Undefined is stored as an empty string, which ValidateEntry then turns into
                    // a null response with a NotCompleted result.
                    if (value == YesNoNumeric.Undefined)
                    {
                        Model.SurveyResponse = string.Empty;
                    }
                    else
                    {
                        Model.SurveyResponse = EnumHelper.GetEnumDescription<YesNoNumeric>(value);
                    }

                    // Validation runs before the notification, so bound views see the response and
                    // IsSurveyResponseValid already settled.
                    ValidateEntry();

                    RaisePropertyChanged(() => YesNoNumericResponse);
                }
            }
        }

        public Numeric NumericResponse
        {
            get
            {
                Numeric retVal = Numeric.undefined;

                if (!string.IsNullOrEmpty(Model.SurveyResponse))
                {
                    retVal = EnumHelper.GetEnumByDescription<Numeric>(Model.SurveyResponse);
                }

                return retVal;
            }
            set
            {
                if (TypeOfAnswer == SurveyAnswerType.Numeric)
                {
                    if (value == Numeric.undefined)
                    {
                        Model.SurveyResponse = string.Empty;
                    }
                    else
                    {
                        Model.SurveyResponse = EnumHelper.GetEnumDescription<Numeric>(value);
                    }

                    ValidateEntry();

                    RaisePropertyChanged(() => NumericResponse);
                }
            }
        }

        public YesNo YesNoResponse
        {
            get
            {
                YesNo retVal = YesNo.Undefined;

                // "Y" in any case gives Yes and any other non-empty expected text gives No.
                // Example: expected "y" with no response yet reads as Yes. This default is only
                // shown; Model.SurveyResponse stays empty until the setter runs.
                if (m_defaultYNResponseSet && !String.IsNullOrEmpty(Model.SurveyExpectedResponse))
                {
                    if (Model.SurveyExpectedResponse.ToUpper().CompareTo("Y") == 0)
                    {
                        retVal = YesNo.Yes;
                    }
                    else
                    {
                        retVal = YesNo.No;
                    }
                }

                // A stored response always overrides the default.
                if (!string.IsNullOrEmpty(Model.SurveyResponse))
                {
                    retVal = EnumHelper.GetEnumByDescription<YesNo>(Model.SurveyResponse);
                }

                return retVal;
            }
            set
            {
                if (TypeOfAnswer == SurveyAnswerType.YesNo)
                {
                    if (value == YesNo.Undefined)
                    {
                        Model.SurveyResponse = string.Empty;
                    }
                    else
                    {
                        Model.SurveyResponse = EnumHelper.GetEnumDescription<YesNo>(value);
                    }

                    ValidateEntry();

                    RaisePropertyChanged(() => YesNoResponse);
                }
            }
        }

        public List<SurveyResponseCode> SurveyResponseCodes
        {
            get{ return m_ListSurveyResponses; }
        }

        public List<INestedCodes> Codes { get; set; }
            
        /// <summary>
        /// Rebuilt on every read, and each read also re-marks Checked and runs ValidateEntry.
        /// </summary>
        public List<INestedCodes> GroupedCodes
        {
            get
            {
                return GroupCodes(Codes);
            }
        }

        /// <summary>
        /// Turns the flat code list into a top-level list with children. Example: A (main 1, sub
        /// "**"), B (main 1, sub "a"), C (main 1, sub "b"), D (main 2, sub "") give top level [A,
        /// D] with B and C as A's submenu items.
        /// </summary>
        private List<INestedCodes> GroupCodes(List<INestedCodes> codes)
        {
            List<INestedCodes> groupedcodes = new List<INestedCodes>(); 
            if (codes == null)
            {
                return groupedcodes;
            }
            int iTotalCodes = codes.Count;

            for (int i = 0; i < iTotalCodes; i++)
            {
                // Marks the code matching the record's response; every other code is unchecked.
                if (codes[i].Code == Model.SurveyResponse)
                {
                    ((ICode)codes[i]).Checked = true;
                }
                else
                {
                    ((ICode)codes[i]).Checked = false;
                }
                groupedcodes.Add(codes[i]);
                // "**" marks a group header. The entries after it with the same main level and a
                // non-empty sub level become its children and are left out of the top-level list.
                if (codes[i].SubMenuLevelIndicator == "**")
                {
                    int sglvl = codes[i].MainMenuLevelIndicator;
                    int j = i + 1;
                    // Children are cleared before being re-added so repeated reads of GroupedCodes
                    // do not add them twice.
                    Codes[i].SubmenuItems?.Clear();
                    while (j != iTotalCodes &&
                          codes[j].MainMenuLevelIndicator == sglvl &&
                          codes[j].SubMenuLevelIndicator != string.Empty)
                    {
                        if (codes[j].Code == Model.SurveyResponse)
                        {
                            ((ICode)codes[j]).Checked = true;
                        }
                        else
                        {
                            ((ICode)codes[j]).Checked = false;
                        }
                        codes[i].SubmenuItems.Add(codes[j]);
                        codes[j].ParentCode = codes[i];
                        j++;
                    }
                    // Moves to the last child so the loop's increment lands on the first entry
                    // after the group; in the example above i becomes 2 and the next pass takes D
                    // at index 3.
                    i = i = j - 1;
                }
            }

            // Re-checks validity against the current response each time the grouped list is built.
            ValidateEntry();

            return groupedcodes;
        }
        public string ListResponse
        {
            get
            {
                return Model.SurveyResponse;
            }
            set
            {
                if(TypeOfAnswer == SurveyAnswerType.List)
                {
                    // Accepted only for List surveys; the text is stored as given and not checked
                    // against the code list.
                    Model.SurveyResponse = value;
                    ValidateEntry();
                }
            }
        }
        public double ListHeight
        {
            get
            {
                // 10 plus 40 per top-level entry, plus 40 per child of each expanded main group.
                // Example: two entries, one expanded with two children, give 10 + 80 + 80 = 170.
                double height = 10;
                foreach (var code in GroupedCodes)
                {
                    height = height + 40;
                    if (code.ExpandCodesFlag && code.IsMainMenuGroup)
                    {
                        height = height + 40 * code.SubmenuItems.Count;
                    }
                }
                return height;
            }
        }
        public List<SurveyResponseCode> GetSurveyResponseCodes(List<SurveyResponseCode> codes, SurveyType surveyType)
        {
            List<SurveyResponseCode> results = new List<SurveyResponseCode>();
            foreach (var code in codes)
            {
                // Marks the snapshot choice before filtering, so a matching code is checked even
                // when it is not kept for this survey type.
                if (code.Code == currentResponse)
                {
                    code.Checked = true;
                }

                // Only codes valid for the given type are kept and subscribed; the others are
                // dropped without a handler.
                if (surveyType == SurveyType.System1 && code.ValidForSurvey1)
                {
                    results.Add(code);
                    code.PropertyChanged += Response_PropertyChanged;
                }
                else if (surveyType == SurveyType.System2 && code.ValidForSurvey2)
                {
                    results.Add(code);
                    code.PropertyChanged += Response_PropertyChanged;
                }
            }

            return results;
        }

        internal void Response_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Works as single selection: checking a code makes it the response and unchecks the
            // first other checked code found.
            if (e.PropertyName.Equals("Checked"))
            {
                var code = (SurveyResponseCode)sender;
                // Blank codes and the code that is already the response are ignored here.
                if (!string.IsNullOrWhiteSpace(code.Code) && ListResponse != code.Code && code.Checked == true)
                {
                    ListResponse = code.Code;
                    var response = SurveyResponseCodes.Where(item => item.Checked == true && item.Code != ListResponse).FirstOrDefault();
                    if (response != null)
                        response.Checked = false;
                }
                else if (code.Checked == false && ListResponse == code.Code)
                {
                    // Unchecking the current choice empties the response; for a List survey the
                    // setter's ValidateEntry then clears it to null with a NotCompleted result.
                    ListResponse = "";
                    var response = SurveyResponseCodes.Where(item => item.Checked == false && item.Code == ListResponse).FirstOrDefault();
                    if (response != null)
                        response.Checked = false;
                }
                // Raised for every Checked change, even one that took neither branch.
                RaisePropertyChanged("ListResponse");
            }

            if (e.PropertyName.Equals("ExpandCodesFlag"))
            {
                // Expanding or collapsing a group changes the list height.
                RaisePropertyChanged("ListHeight");
            }
        }

        void ValidateEntry()
        {
            //We'll assume that the Survey Response is valid until we have determined otherwise
            IsSurveyResponseValid = true;

            // Any and Freeform surveys skip the clear, so an empty response still goes through
            // ValidateSurvey; other types go back to NotCompleted and stay valid.
            if (String.IsNullOrEmpty(Model.SurveyResponse) && !IsAlphaNumeric && !IsFreeform)
            {
                //If we don't have a Survey Response and the Expectation is not ANY or Freeform, then we will want to clear the Survey Response
                ClearSurveyResponse();
            }
            else
            {
                //Determine if the Survey Response is valid based on the SurveyInfoMeter configuration
                IsSurveyResponseValid = ValidateSurvey(Model);
            }

            RaisePropertyChanged(() => IsSurveyResponseValid);
        }
        #endregion

        #region Set values

        /// <summary>
        /// Sets the current working values from the meter survey
        /// Purpose: capture original response from meter survey so that
        /// if the user navigates from the survey they can discard changes
        /// </summary>
        public void SetCurrentValues()
        {
            currentFreeFormResponse = Model.SurveyFreeformResponse;
            currentResponse = Model.SurveyResponse;
            currentResult = Model.SurveyResult;
        }

        /// <summary>
        /// Update working values with new data
        /// </summary>
        public void Update(MeterSurveyInfo newValues)
        {
            // Copies the three values into Model and then takes a new snapshot, so IsDirty reads
            // false and RestoreSurveyResults returns to these values.
            Model.SurveyFreeformResponse = newValues.SurveyFreeformResponse;            
            Model.SurveyResponse = newValues.SurveyResponse;            
            Model.SurveyResult = newValues.SurveyResult;

            //update the string values
            SetCurrentValues();
        }
        #endregion

        /// <summary>
        /// Returns validity and also writes SurveyResult on the given record.
        /// </summary>
        public bool ValidateSurvey(MeterSurveyInfo surveyInfo)
        {
            bool retVal;

            if (surveyInfo.TypeOfSurvey == SurveyType.Route1 ||
               surveyInfo.TypeOfSurvey == SurveyType.Route2)
            {
                //No validation for route
                retVal = true;

                surveyInfo.SurveyResult = SurveyResults.Complete;
            }
            else
            {
                bool limitSurveyResponse = false;

                //Based on the TypeOfSurveyResponseExpected, indicates if something has been keyed
                //that is not valid.
                SurveyCode surveyCode = m_Repository.GetSurveyCode(surveyInfo);

                // Freeform, Any or a missing code leave the response unlimited.
                if (surveyCode != null && surveyCode.TypeOfAnswer != SurveyAnswerType.Freeform && surveyCode.TypeOfAnswer != SurveyAnswerType.Any)
                {
                    limitSurveyResponse = true;
                }

                if (limitSurveyResponse == true)
                {
                    //Check what the response is.
                    if (surveyInfo.SurveyExpectedResponse == surveyInfo.SurveyResponse)
                    {
                        retVal = true;

                        surveyInfo.SurveyResult = SurveyResults.Complete;
                    }
                    else
                    {
                        retVal = false;

                        surveyInfo.SurveyResult = SurveyResults.Invalid;
                    }
                }
                else
                {
                    retVal = true;

                    // When both texts are empty, the result is left as it was.
                    if (!String.IsNullOrEmpty(surveyInfo.SurveyResponse) || !String.IsNullOrEmpty(surveyInfo.SurveyFreeformResponse))
                    {
                        surveyInfo.SurveyResult = SurveyResults.Complete;
                    }
                }
            }

            return retVal;
        }
    }
}
