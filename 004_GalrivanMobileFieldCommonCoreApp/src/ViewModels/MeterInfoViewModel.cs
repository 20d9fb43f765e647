namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
    using System;
    using GalaSoft.MvvmLight.Ioc;
    using Galrivan.Mobile.Common.Data;
    using Galrivan.Mobile.Common.Enumerations;
    using Galrivan.Mobile.Common.Interfaces;
    using Galrivan.Mobile.Common.Repository;
    using Galrivan.Mobile.Field.Common.CoreApplication.Data;
    using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
    using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;

    /// <summary>
    /// View model for meter information: the current meter and its session's dials and decimals,
    /// viewed and, as the user's roles allow, edited.
    /// </summary>
    public class MeterInfoViewModel : EditableViewModelBase<Meter>
    {
        #region Constants
        /// <summary>
        /// Default length for the Meter Message
        /// </summary>
        private const int DEFAULT_METER_MSG_MAX_LENGTH = 160;

        /// <summary>
        /// Dials and decimals are at most two characters; dials 1 to 10, decimals 0 to the dials.
        /// </summary>
        private const int DEFAULT_DIALS_DECIMALS_LENGTH = 2;
        #endregion

        private readonly MeterSession m_MeterSession;
        private readonly int m_MeterMsgMaxLength;
        private readonly int m_SeqNumMaxDigits;
        private readonly RoleAuthorizationType m_CanEditMeterMessageRole;
        private readonly RoleAuthorizationType m_CanEditMeterInfoRole;

        #region Constructors

        [PreferredConstructor]
        public MeterInfoViewModel(IMobileNavigationService navigationService,
                                  ICurrentModelManager currentModelManager,
                                  ITelemetryManager telemetryManager,
                                  IDialogs dialog,
                                  IRepository repository,
                                  IRadioHelper radioHelper)
            : base(navigationService, currentModelManager, telemetryManager, repository, dialog, currentModelManager.CurrentMeterSessionInfo.Meter, radioHelper)
        {
            m_MeterSession = currentModelManager.CurrentMeterSessionInfo.MeterSession;
            ReadOnlyChanged += MeterInfoViewModel_ReadOnlyChanged;

            this.Title = "Meter Information";

            m_MeterMsgMaxLength = m_Repository.DataCollectorCache.GetHandheldParameterValue<int>(DataCollectorParameterNames.AdditionalInfo_MeterMsgLength, DEFAULT_METER_MSG_MAX_LENGTH);
            m_SeqNumMaxDigits = m_Repository.DataCollectorCache.GetHandheldParameterValue<int>(DataCollectorParameterNames.AdditionalInfo_NumOfDigitsInUtilitySeqNum, 0);

            // A role that cannot be read leaves its fields read-only.
            try
            {
                m_CanEditMeterMessageRole = DataCollectorRoleManager.Default.GetCurrentUserRolePermissionByName(RoleOperationType.EnableEditMeterMessage);
            }
            catch (Exception)
            {
                m_CanEditMeterMessageRole = RoleAuthorizationType.Disabled;
            }

            try
            {
                m_CanEditMeterInfoRole = DataCollectorRoleManager.Default.GetCurrentUserRolePermissionByName(RoleOperationType.EnableEditMeterInformation);
            }
            catch (Exception)
            {
                m_CanEditMeterInfoRole = RoleAuthorizationType.Disabled;
            }
        }
        #endregion

        #region Page events

        public async override System.Threading.Tasks.Task OnAppearing()
        {
            // The page always opens in view mode.
            IsReadOnlyMode = true;
            await base.OnAppearing();
            IsInitalSetup = false;
            Refresh();
        }

        public async override System.Threading.Tasks.Task OnDisappearing()
        {
            if (!IsReadOnlyMode)
            {
                // Leaving edit mode saves what was changed.
                IsReadOnlyMode = true;
                CurrentModelManager.CurrentMeterSessionInfo.ForceMeterSessionRefresh();
            }

            await base.OnDisappearing();
        }

        public override bool OnBackButtonPressed()
        {
            if (!IsReadOnlyMode)
            {
                IsReadOnlyMode = true;
                CurrentModelManager.CurrentMeterSessionInfo.ForceMeterSessionRefresh();
            }

            return base.OnBackButtonPressed();
        }

        #endregion

        #region Validation (the view's TextChanged handlers)

        /// <summary>
        /// A sequence number is digits only, at most the configured number of digits (no limit when
        /// the parameter is not set); an empty field is allowed while typing.
        /// </summary>
        public bool ValidSeqNum(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return true;
            }

            foreach (char c in text)
            {
                if (!char.IsDigit(c))
                {
                    return false;
                }
            }

            return (m_SeqNumMaxDigits <= 0 || text.Length <= m_SeqNumMaxDigits) && int.TryParse(text, out _);
        }

        public bool ValidDials(string text)
        {
            return ValidateDialsDecimals(text, false);
        }

        public bool ValidDecimals(string text)
        {
            return ValidateDialsDecimals(text, true);
        }

        /// <summary>
        /// Dials are 1 to 10, decimals 0 to the session's dials, both at most two digits; an empty
        /// field is allowed while typing.
        /// </summary>
        private bool ValidateDialsDecimals(string text, bool isValidatingDecimals)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return true;
            }

            if (text.Length > DEFAULT_DIALS_DECIMALS_LENGTH || !int.TryParse(text, out int value))
            {
                return false;
            }

            if (isValidatingDecimals)
            {
                return value >= 0 && value <= m_MeterSession.NumberDials;
            }

            return value >= 1 && value <= DEFAULT_DIALS_DECIMALS_LENGTH * 5;
        }

        #endregion

        #region Saving

        /// <summary>
        /// Leaving edit mode with changes stores the meter and its session.
        /// </summary>
        private void MeterInfoViewModel_ReadOnlyChanged()
        {
            if (this.IsDirty && this.IsReadOnlyMode)
            {
                CurrentModelManager.UpdateMeterInformation(Model, m_MeterSession);
            }

            Refresh();
        }

        private void Refresh()
        {
            RaisePropertyChanged(nameof(CanEditMeterMessage));
            RaisePropertyChanged(nameof(CanEditMeterInfo));
        }

        #endregion

        #region Properties

        public string MeterNumberLabel => Properties.Resources.MeterInfoControl_MeterNumberLabel;
        public string MeterTypeLabel => Properties.Resources.MeterInfoControl_MeterTypeLabel;
        public string MeterCategoryLabel => Properties.Resources.MeterInfoControl_MeterCategoryLabel;
        public string MeterMessageLabel => Properties.Resources.MeterInfoControl_MeterMessageLabel;
        public string DialsLabel => Properties.Resources.Generic_Dials;
        public string DecimalsLabel => Properties.Resources.Generic_Decimals;

        /// <summary>
        /// The meter type's description where its code is known, else the code.
        /// </summary>
        public string MeterTypeDescription
        {
            get
            {
                var code = m_Repository.CodesCache.MeterTypeCodes.Find(item => item.Code == Model.MeterType);
                return code?.ToString() ?? Model.MeterType;
            }
        }

        public bool CanEditMeterMessage => !IsReadOnlyMode && m_CanEditMeterMessageRole == RoleAuthorizationType.Enabled;

        public bool CanEditMeterInfo => !IsReadOnlyMode && m_CanEditMeterInfoRole == RoleAuthorizationType.Enabled;

        /// <summary>
        /// The meter message, cut to the configured length.
        /// </summary>
        public string MeterMessage
        {
            get => Model.Message;
            set
            {
                if (!string.IsNullOrEmpty(value) && value.Length > m_MeterMsgMaxLength)
                {
                    NotificationHelper.Stop();
                    value = value.Substring(0, m_MeterMsgMaxLength);
                }

                Model.Message = value;
                RaisePropertyChanged(nameof(MeterMessage));
            }
        }

        /// <summary>
        /// The utility's sequence number of the meter; a change is marked for the head-end.
        /// </summary>
        public string UtilitySequenceNumber
        {
            get => Model.UtilitySequenceNumber.ToString();
            set
            {
                if (ValidSeqNum(value))
                {
                    int number = string.IsNullOrEmpty(value) ? 0 : int.Parse(value);
                    if (number != Model.UtilitySequenceNumber)
                    {
                        Model.UtilitySequenceNumber = number;
                        Model.UtilitySequenceNumberChanged = true;
                    }
                }

                RaisePropertyChanged(nameof(UtilitySequenceNumber));
            }
        }

        public string NumberDials
        {
            get => m_MeterSession.NumberDials.ToString();
            set
            {
                if (!string.IsNullOrWhiteSpace(value) && ValidDials(value) && int.Parse(value) != m_MeterSession.NumberDials)
                {
                    m_MeterSession.NumberDials = int.Parse(value);
                    // Fewer dials than decimals pulls the decimals down to the dials.
                    if (m_MeterSession.NumberDecimals > m_MeterSession.NumberDials)
                    {
                        m_MeterSession.NumberDecimals = m_MeterSession.NumberDials;
                        RaisePropertyChanged(nameof(NumberDecimals));
                    }

                    MarkSessionChanged();
                }

                RaisePropertyChanged(nameof(NumberDials));
            }
        }

        public string NumberDecimals
        {
            get => m_MeterSession.NumberDecimals.ToString();
            set
            {
                if (!string.IsNullOrWhiteSpace(value) && ValidDecimals(value) && int.Parse(value) != m_MeterSession.NumberDecimals)
                {
                    m_MeterSession.NumberDecimals = int.Parse(value);
                    MarkSessionChanged();
                }

                RaisePropertyChanged(nameof(NumberDecimals));
            }
        }

        /// <summary>
        /// The session is not the page's model, so its edits mark the page dirty here.
        /// </summary>
        private void MarkSessionChanged()
        {
            if (!IsReadOnlyMode && !IsInitalSetup)
            {
                IsDirty = true;
            }
        }

        #endregion
    }
}
