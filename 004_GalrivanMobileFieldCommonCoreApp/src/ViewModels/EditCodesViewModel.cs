using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Ioc;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
    /// <summary>
    /// View model of EditCodesView: the two read instruction codes (CodeEnumType 1) or the two
    /// meter location codes (CodeEnumType 2) of the current meter, typed or checked in the list of
    /// that kind's codes, stored with the meter when the page is left.
    /// </summary>
    public class EditCodesViewModel : GroupedCodesViewModelBase<Meter>
    {
        private readonly IRepository m_Repository;
        private InstructionLocationCodeType m_CodeType;
        private bool m_IsChanging;
        private bool m_IsDirty;
        private bool m_CanSave;
        private bool entryfocus;

        [PreferredConstructor]
        public EditCodesViewModel(IMobileNavigationService navigationService, IRepository repository,
                                  ICurrentModelManager currentModelManager, ITelemetryManager telemetryManager,
                                  IDialogs dialogs, IRadioHelper radioHelper)
            : base(navigationService, telemetryManager, dialogs, currentModelManager.CurrentMeterSessionInfo.Meter, radioHelper)
        {
            m_Repository = repository;
        }

        /// <summary>
        /// The instruction/location codes of the kind being edited, each with its own checked state.
        /// </summary>
        public List<InstructionLocationCode> InstructionLocationCodes { get; } = new List<InstructionLocationCode>();

        /// <summary>
        /// Chooses the codes edited: read instruction codes (1) or meter location codes (2).
        /// </summary>
        public void Initialize(EditCodesViewNavigationParam param)
        {
            m_CodeType = param.CodeEnumType == 2 ? InstructionLocationCodeType.Location : InstructionLocationCodeType.Instruction;
            // Only a user with full rights changes the codes; a read-only user sees them.
            m_CanSave = DataCollectorRoleManager.Default.GetCurrentUserRolePermissionByName(RoleOperationType.EnableEditMeterLocationAndReadInstructionCodes) == RoleAuthorizationType.Enabled;

            m_IsChanging = true;
            InstructionLocationCodes.Clear();
            foreach (var code in m_Repository.CodesCache.InstructionLocationCodes.Where(item => item.InstructionLocationCodeType == m_CodeType))
            {
                var item = new InstructionLocationCode(code, IsCurrentCode(code.Code));
                item.TextColor = FieldApplication.AppTheme == Theme.Dark ? Color.White : Color.Black;
                item.PropertyChanged += Code_PropertyChanged;
                InstructionLocationCodes.Add(item);
            }
            Codes = InstructionLocationCodes.ToList<INestedCodes>();
            m_IsChanging = false;

            RaisePropertyChanged(string.Empty);
        }

        public string Title => m_CodeType == InstructionLocationCodeType.Location ? "Meter Location Codes" : "Read Instruction Codes";

        public string SectionTitle => m_CodeType == InstructionLocationCodeType.Location ? "Location Codes" : "Instruction Codes";

        public string FirstCode
        {
            get { return m_CodeType == InstructionLocationCodeType.Location ? Model.FirstLocationCode : Model.FirstReadInstructionCode; }
            set { SetCode(value, true); }
        }

        public string SecondCode
        {
            get { return m_CodeType == InstructionLocationCodeType.Location ? Model.SecondLocationCode : Model.SecondReadInstructionCode; }
            set { SetCode(value, false); }
        }

        public string FirstTranslation => Translate(FirstCode);

        public string SecondTranslation => Translate(SecondCode);

        private string Translate(string code)
        {
            return GetCode(code)?.Translation ?? string.Empty;
        }

        private InstructionLocationCode GetCode(string code)
        {
            return InstructionLocationCodes.FirstOrDefault(item => string.Equals(item.Code, code, StringComparison.OrdinalIgnoreCase));
        }

        private bool IsCurrentCode(string code)
        {
            return !string.IsNullOrEmpty(code) && (string.Equals(code, FirstCode, StringComparison.OrdinalIgnoreCase) || string.Equals(code, SecondCode, StringComparison.OrdinalIgnoreCase));
        }

        private void SetCode(string value, bool first)
        {
            value = value?.ToUpper() ?? string.Empty;
            if (!m_CanSave)
            {
                // The entry shows the meter's code again.
                RaisePropertyChanged(first ? nameof(FirstCode) : nameof(SecondCode));
                return;
            }
            if (m_CodeType == InstructionLocationCodeType.Location)
            {
                if (first) Model.FirstLocationCode = value; else Model.SecondLocationCode = value;
            }
            else
            {
                if (first) Model.FirstReadInstructionCode = value; else Model.SecondReadInstructionCode = value;
            }
            m_IsDirty = true;

            RaisePropertyChanged(first ? nameof(FirstCode) : nameof(SecondCode));
            RaisePropertyChanged(first ? nameof(FirstTranslation) : nameof(SecondTranslation));

            if (!m_IsChanging)
            {
                // A typed code checks its list entry; codes no longer entered are unchecked.
                m_IsChanging = true;
                foreach (var item in InstructionLocationCodes)
                {
                    item.Checked = IsCurrentCode(item.Code);
                }
                m_Filter = GetCode(value) == null ? value : string.Empty;
                m_IsChanging = false;

                if (entryfocus)
                {
                    RaisePropertyChanged(nameof(GroupedCodes));
                }
            }
        }

        /// <summary>
        /// A checked code fills the first free entry (none when both are taken); an unchecked code
        /// leaves its entry.
        /// </summary>
        private void Code_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(InstructionLocationCode.Checked) || m_IsChanging)
            {
                return;
            }

            var code = (InstructionLocationCode)sender;
            m_IsChanging = true;
            try
            {
                if (code.Checked)
                {
                    if (GetCode(FirstCode) == null)
                    {
                        FirstCode = code.Code;
                    }
                    else if (GetCode(SecondCode) == null)
                    {
                        SecondCode = code.Code;
                    }
                }
                else if (string.Equals(code.Code, FirstCode, StringComparison.OrdinalIgnoreCase))
                {
                    FirstCode = string.Empty;
                }
                else if (string.Equals(code.Code, SecondCode, StringComparison.OrdinalIgnoreCase))
                {
                    SecondCode = string.Empty;
                }
            }
            finally
            {
                // A code that found no free entry (or a read-only user's choice) is unchecked again.
                foreach (var item in InstructionLocationCodes)
                {
                    item.Checked = IsCurrentCode(item.Code);
                }
                m_IsChanging = false;
            }
        }

        public void CodeEntryFocused(Entry entry)
        {
            if (entry == null) { throw new ArgumentNullException(nameof(entry)); }

            m_Filter = GetCode(entry.Text) == null ? entry.Text?.ToUpper() ?? string.Empty : string.Empty;
            entryfocus = true;
        }

        public void CodeEntryUnfocus(Entry entry)
        {
            if (entry == null) { throw new ArgumentNullException(nameof(entry)); }
            entryfocus = false;
        }

        /// <summary>
        /// On leaving, a code that is not in the list is cleared and the changed codes are stored
        /// with the meter.
        /// </summary>
        public override async Task OnDisappearing()
        {
            if (m_IsDirty)
            {
                m_IsChanging = true;
                if (GetCode(FirstCode) == null) FirstCode = string.Empty;
                if (GetCode(SecondCode) == null) SecondCode = string.Empty;
                m_IsChanging = false;

                m_Repository.UpdateMeter(Model);
                m_IsDirty = false;
            }

            await base.OnDisappearing();
        }
    }
}
