using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
    /// <summary>
    /// Base of the pages that pick one skip code: the code typed in the entry and the checked code
    /// of the grouped list follow each other, and the list is filtered on what is typed.
    /// </summary>
    public abstract class SkipViewModelBase<T> : GroupedCodesViewModelBase<T> where T : EntityBase
    {
        private string m_EnteredCode;
        private bool entryfocus;

        public SkipViewModelBase(IMobileNavigationService navigationService, ITelemetryManager telemetryManager,
                                 IDialogs dialogs, T model, IRadioHelper radioHelper)
            : base(navigationService, telemetryManager, dialogs, model, radioHelper)
        {
            PropertyChanged += SkipViewModelBase_PropertyChanged;
        }

        /// <summary>
        /// The skip codes of the list, each with its own checked state.
        /// </summary>
        public List<SkipCode> SkipCodes { get; } = new List<SkipCode>();

        /// <summary>
        /// Set while the entry and the checked codes are being brought into line, so that the
        /// changes made there are not handled again.
        /// </summary>
        public bool IsCurrentItemChanging { get; set; }

        /// <summary>
        /// The code as typed, returned in upper case.
        /// </summary>
        public string EnteredCode
        {
            get { return m_EnteredCode?.ToUpper(); }
            set
            {
                m_EnteredCode = value;
                RaisePropertyChanged(nameof(EnteredCode));
            }
        }

        /// <summary>
        /// The skip code the entry names, or null while it names none.
        /// </summary>
        public SkipCode CurrentCode
        {
            get { return SkipCodes.FirstOrDefault(x => string.Equals(x.Code, EnteredCode, StringComparison.OrdinalIgnoreCase)); }
        }

        public bool IsSkipCodeSelected
        {
            get { return CurrentCode != null; }
        }

        private void SkipViewModelBase_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(EnteredCode) || IsCurrentItemChanging)
            {
                return;
            }

            try
            {
                IsCurrentItemChanging = true;
                if (!IsValidCharacter(EnteredCode))
                {
                    NotificationHelper.Alert(true, true, true, SoundFileType.Stop);
                    EnteredCode = EnteredCode.Substring(0, EnteredCode.Length - 1);
                }
                CheckUncheckInvalidCodes();
                UpdateFilterCodes(EnteredCode);
            }
            finally
            {
                IsCurrentItemChanging = false;
            }

            RaisePropertyChanged(nameof(IsSkipCodeSelected));
            if (entryfocus)
            {
                RaisePropertyChanged(nameof(GroupedCodes));
            }
        }

        internal bool IsValidCharacter(string val)
        {
            if (string.IsNullOrEmpty(val)) { return true; }
            if (Codes.Count == 0) { return false; }

            int maxLength = Codes.Max(x => x.Code.Length);
            if (val.Length > maxLength) { return false; }

            return Codes.Any(x => x.Code.Length >= val.Length && char.ToUpper(x.Code[val.Length - 1]) == char.ToUpper(val[val.Length - 1]));
        }

        private void CheckUncheckInvalidCodes()
        {
            foreach (var item in Codes)
            {
                item.Checked = string.Equals(EnteredCode, item.Code, StringComparison.OrdinalIgnoreCase);
            }
        }

        private void UpdateFilterCodes(string newValue)
        {
            newValue = newValue ?? string.Empty;

            // No filter on an exact code match, unless that one character also starts other codes.
            bool filter = !Codes.Any(x => string.Equals(x.Code, newValue, StringComparison.OrdinalIgnoreCase));
            if (!filter && newValue.Length == 1)
            {
                filter = Codes.Count(x => x.Code.StartsWith(newValue, StringComparison.OrdinalIgnoreCase)) > 1;
            }

            m_Filter = filter ? newValue.ToUpper() : string.Empty;
        }

        public void CodeEntryFocused(Entry entry)
        {
            if (entry == null) { throw new ArgumentNullException(nameof(entry)); }

            UpdateFilterCodes(entry.Text);
            entryfocus = true;
        }

        public void CodeEntryUnFocused(Entry entry)
        {
            if (entry == null) { throw new ArgumentNullException(nameof(entry)); }
            entryfocus = false;
        }
    }
}
