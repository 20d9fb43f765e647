/*
 * Lets the user choose a meter type code for the current meter session, either by ticking one item
 * in a code list or by typing the code character by character. Typed text and checked items are
 * kept in step by two property-changed handlers that share the IsCurrentItemChanging guard, so a
 * change made by one handler is not processed again by the other. Each typed character is checked
 * against the code list; if it fits no code, an alert sounds and the character is dropped, and
 * then the list is re-filtered. On back navigation, a partial entry is cleared and the result is
 * stored on the current model manager as ChangedMeterType.
 */
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Extensions;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using GalaSoft.MvvmLight.Ioc;
namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
    public class MeterTypeCodesViewModel : GroupedCodesViewModelBase<Meter>
    {
        public List<MeterTypeCode> MeterTypeCodes { get; set; } = new List<MeterTypeCode>();

        readonly IRepository m_Repository;
        readonly ICurrentModelManager m_CurrentModelManager;
        /// <summary>
        /// Records whether EnteredCode was non-empty when AddCodes ran; ApplyMeterTypeCode uses it
        /// to tell a cleared code from one that was never set.
        /// </summary>
        bool m_HadCodeWhenInitialized;

        private string m_EnteredCode;
       
        private string m_Title;
        
        /// <summary>
        /// True between CodeEntryFocused and CodeEntryUnFocused; EntryValueChanged reads it.
        /// </summary>
        private bool entryfocus;

        #region Constructors

        [PreferredConstructor]
        public MeterTypeCodesViewModel(IMobileNavigationService navigationService, IRepository repository,
                                       ICurrentModelManager currentModelManager, ITelemetryManager telemetryManager,
                                       IAppSettings appSettings, IDialogs dialogs, Helpers.IRadioHelper radioHelper)
            : base(navigationService, telemetryManager, dialogs, currentModelManager.CurrentMeterSessionInfo.Meter, radioHelper)
        {
            m_Repository = repository;
            m_CurrentModelManager = currentModelManager;
            m_NavigationService = navigationService;
            RaisePropertyChanged("IsMeterTypeCodeSelected");
            // The starting code is picked in order: a meter type already changed in this session,
            // then the meter's own type if the repository knows that code, otherwise empty.
            if (!string.IsNullOrEmpty(m_CurrentModelManager.ChangedMeterType))
            {
                EnteredCode = m_CurrentModelManager.ChangedMeterType;
            }
            else if (!string.IsNullOrEmpty(GetMeterTypeDescription(Model.MeterType)))
            {
                EnteredCode = Model.MeterType;
            }
            else
            {
                EnteredCode = string.Empty; 
            }
            // AddCodes runs after EnteredCode is set, so m_HadCodeWhenInitialized sees the
            // starting code. The handler is attached last, so setting the starting code skips
            // validation.
            AddCodes();
            PropertyChanged += MeterTypeCodesViewModel_PropertyChanged;
        }

        #endregion
        void MeterTypeCodesViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            bool setFlag = false;
            try
            {
                if (!IsCurrentItemChanging)
                {
                    IsCurrentItemChanging = true;
                    setFlag = true;
                    switch (e.PropertyName)
                    {
                        case "EnteredCode":
                            if (!IsValidCharacter(EnteredCode))
                            { 
                                //Beep/buzz with invalid entries
                                Galrivan.Mobile.Field.Common.CoreApplication.Helpers.NotificationHelper.Alert(true, true, true, SoundFileType.Stop);
                                // Only the newest character is dropped. The setter raises
                                // EnteredCode again, but the guard is already set, so the nested
                                // call does nothing and the sync below runs once on the trimmed
                                // value.
                                EnteredCode = EnteredCode.Substring(0, EnteredCode.Length - 1);
                            }
                            CheckUncheckInvalidCodes();
                            UpdateFilterCodes(EnteredCode);
                            break;
                    }
                }
            }
            finally
            {
                // The flag is cleared here only if this call set it, so a handler that runs
                // inside another handler does not end the outer guard early.
                if (setFlag)
                {
                    IsCurrentItemChanging = false;
                }
            }
        }
        
        private string GetMeterTypeDescription(string code)
        {
            // Matches the code exactly and case-sensitively; returns null when no repository code
            // matches.
            return m_Repository.GetAll<MeterTypeCode>().Where(item => item.Code == code).FirstOrDefault()?.ToString();
        }

        private void UpdateFilterCodes(string newValue)
        {
            bool filter = false;

            // Check for an exact code match.  No filter, update code textbox
            filter = Codes.Where(x => string.Equals(x.Code, newValue, StringComparison.OrdinalIgnoreCase)).SingleOrDefault() == null;
            // Exact match example: with codes "A" and "AB", typing "A" matches "A" exactly, but
            // two codes start with "A", so the list is still filtered on "A". Typing "AB" matches
            // with length 2, so the full list is shown. Typing "X" with no exact match filters on
            // "X".
            if (!filter && newValue.Length == 1)
            {
                // Check for a partial code match.  Filter on partial.
                filter = (Codes.Count(x => x.Code.StartsWith(newValue, StringComparison.OrdinalIgnoreCase)) > 1);
            }

            if (filter)
            {
                FilterCodes(newValue);
            }
            else
            {
                FilterCodes(string.Empty);
            }
        }

        private void ClearPartialCodes()
        {
            // Keeps EnteredCode only when it equals a whole code, ignoring case; any partial
            // prefix is discarded.
            if (!Codes.Where(x => string.Equals(x.Code, EnteredCode, StringComparison.OrdinalIgnoreCase)).Any())
            {
                EnteredCode = string.Empty;
            }
        }

        private void CheckUncheckInvalidCodes()
        {
            // Afterwards the checked items are exactly those whose code equals EnteredCode,
            // ignoring case; all others are unchecked.
            foreach (var item in Codes)
            {
                if (item.Checked)
                {
                    if (!string.Equals(EnteredCode, item.Code, StringComparison.OrdinalIgnoreCase))
                    {
                        item.Checked = false;
                    }
                }
                else
                {
                    if (string.Equals(EnteredCode, item.Code, StringComparison.OrdinalIgnoreCase))
                    {
                        item.Checked = true;
                    }
                }
            }
        }


        internal bool IsValidCharacter(string val)
        {
            if (string.IsNullOrEmpty(val)) { return true; }

            // Entries longer than the longest code are rejected outright.
            int maxLength = Codes.Max(x => x.Code.Length);

            //Handle when val length is 1 greater than max code length
            if (val.Length > maxLength) { return false; }

            // Only the last character's position is compared, not the whole prefix. With codes
            // "AB" and "C", "AX" fails because no code has X second, while "CB" passes because
            // "AB" has B second.
            return Codes.Any(x => x.Code.Length >= val.Length && char.ToUpper(x.Code[val.Length - 1]) == char.ToUpper(val[val.Length - 1]));
        }

        /// <summary>
        /// Shared re-entrancy guard for both property-changed handlers and for AddCodes.
        /// </summary>
        public bool IsCurrentItemChanging { get; set; }

        public bool SaveMeterSession()
        {
            // Writes the model through the repository and returns true whenever UpdateMeter
            // returns without throwing.
            m_Repository.UpdateMeter(Model);
            return true;
        }

        #region Overrides

        public override bool OnBackButtonPressed()
        {
            // Clearing first means ApplyMeterTypeCode only ever sees an empty string or a whole
            // code.
            ClearPartialCodes();
            ApplyMeterTypeCode(EnteredCode);
            return base.OnBackButtonPressed();
        }
        public bool IsMeterTypeCodeSelected
        {
          get
            {
                if (!string.IsNullOrEmpty(EnteredCode))
                {
                    return true;
                }
                return false;
            }
        }

        public void ApplyMeterTypeCode(string MeterTypeCodeName)
        {
            // If the user emptied a code that was present on entry, the handheld default is stored
            // instead. If the code was empty from the start, ChangedMeterType is left unchanged.
            // Otherwise the code is stored only when it matches an entry in MeterTypeCodes
            // exactly.
            if (string.IsNullOrEmpty(MeterTypeCodeName) && m_HadCodeWhenInitialized)
            {
                m_CurrentModelManager.ChangedMeterType = DefaultMeterType;
                return;
            }
            else if (GetCode(MeterTypeCodeName) != null)
            {
                m_CurrentModelManager.ChangedMeterType = MeterTypeCodeName;
            }
        }

        MeterTypeCode GetCode(string codeName)
        {
            return MeterTypeCodes.FirstOrDefault(item => item.Code == codeName);
        }

        private void AddCodes()
        {
            // Holds the guard for the whole build, so Checked changes while the list is filled are
            // not treated as user selections.
            IsCurrentItemChanging = true;

            m_HadCodeWhenInitialized = !string.IsNullOrEmpty(EnteredCode);

            foreach (var item in m_Repository.CodesCache.MeterTypeCodes)
            {
                bool check = false;

                // Only the item whose code equals the configured default, compared
                // case-sensitively, starts checked, whatever EnteredCode holds.
                if (item.Code.Equals(DefaultMeterType))
                {
                    check = true;
                }

                MeterTypeCode newItem = new MeterTypeCode(item, check);
                newItem.PropertyChanged += MeterTypeCode_PropertyChanged;
                MeterTypeCodes.Add(newItem);
            }

            Codes = MeterTypeCodes.ToList<INestedCodes>();
            Title = Resources.Meter_Type_Codes;
            IsCurrentItemChanging = false;
        }

        private string DefaultMeterType
        {
            get
            {
                // Read from the data collector cache on every access; nothing is stored here.
                return m_Repository.DataCollectorCache.GetHandheldParameterValue(DataCollectorParameterNames.NewService_DefaultMeterType, string.Empty);
            }
        }

        internal void MeterTypeCode_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            bool setFlag = false;
            try
            {
                if (e.PropertyName.Equals("Checked") && !IsCurrentItemChanging)
                {
                    IsCurrentItemChanging = true;
                    setFlag = true;
                    // The guard stops the EnteredCode handler from reprocessing this change.
                    // Ticking an item copies its code into the entry, and unticking clears the
                    // entry.
                    MeterTypeCode item = (MeterTypeCode)sender;

                    if (!string.IsNullOrWhiteSpace(item.Code))
                    {
                        if (item.Checked)
                        {                            
                            EnteredCode = item.Code;
                        }
                        else
                        {
                            EnteredCode = string.Empty;
                        }
                        RaisePropertyChanged("IsMeterTypeCodeSelected");
                    }
                }
            }
            finally
            {
                if (setFlag)
                {
                    IsCurrentItemChanging = false;
                }
            }
        }

        public string EnteredCode
        {
            // The stored value keeps the case it was given and is uppercased on each read; null
            // stays null.
            get { return m_EnteredCode?.ToUpper(); }
            set
            {
                m_EnteredCode = value;
                RaisePropertyChanged("EnteredCode");
            }
        }   

        public void FilterCodes(string filter)
        {
            m_Filter = filter?.ToUpper();
            // Removing the handler before adding it keeps EntryValueChanged attached only once,
            // however often filtering runs.
            PropertyChanged -= EntryValueChanged;
            PropertyChanged += EntryValueChanged;
        }

        #endregion

        public string Title
        {
            get { return m_Title; }
            set { Set(ref m_Title, value); }
        }

        public void CodeEntryFocused(Entry entry)
        {
            if (entry == null) { throw new ArgumentNullException(nameof(entry)); }

            // Check for an exact code match.  No filter, update code textbox
            UpdateFilterCodes(entry.Text);
            // Set after the filter update, so the focus-time filtering does not itself raise
            // GroupedCodes.
            entryfocus = true;
        }

        public void CodeEntryUnFocused(Entry entry)
        {
            if (entry == null) { throw new ArgumentNullException(nameof(entry)); }
            entryfocus = false;
        }

        void EntryValueChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Prevents MeterTypeCode_PropertyChanged from being hit to early via using entryfocus
            if (e.PropertyName == "EnteredCode" && entryfocus)
            {
                // Refreshes the grouped list only while the entry has focus, so ticking items with
                // the entry unfocused does not trigger a refresh.
                RaisePropertyChanged("GroupedCodes");
            }
        }
    }
}
