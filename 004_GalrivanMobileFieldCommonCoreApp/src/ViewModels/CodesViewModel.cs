namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
    using System;
    using System.Windows.Input;
    using GalaSoft.MvvmLight.Command;
    using GalaSoft.MvvmLight.Ioc;
    using Galrivan.Mobile.Common.Data;
    using Galrivan.Mobile.Common.Enumerations;
    using Galrivan.Mobile.Common.Interfaces;
    using Galrivan.Mobile.Common.Repository;
    using Galrivan.Mobile.Field.Common.CoreApplication.Data;
    using Galrivan.Mobile.Field.Common.CoreApplication.Events;
    using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
    using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;

    /// <summary>
    /// Code view model.
    /// </summary>
    public class CodesViewModel : ViewModelBase<Meter>
    {
        /// <summary>
        /// The current model manager.
        /// </summary>
        private readonly ICurrentModelManager m_CurrentModelManager;

        /// <summary>
        /// The m_ radio helper.
        /// </summary>
        private IRadioHelper m_RadioHelper;

        #region Constructors

        /// <summary>
        /// Resolved through the MVVM Light container, which picks this constructor; the base
        /// receives the session's current meter as its model, so a meter session must already exist
        /// when the view model is built.
        /// </summary>
        [PreferredConstructor]
        public CodesViewModel(IMobileNavigationService navigationService, 
                              IRepository repository, 
                              ICurrentModelManager currentModelManager,
                              ITelemetryManager telemetryManager,
                              IDialogs dialog,
                              IRadioHelper radioHelper) : base(navigationService, telemetryManager, dialog, currentModelManager.CurrentMeterSessionInfo.Meter)
        {
            m_RadioHelper = radioHelper;
            m_CurrentModelManager = currentModelManager;
            InitializeCommands();
        }

        #endregion

        #region CurrentModelManager

        /// <summary>
        /// Gets the current model manager.
        /// </summary>
        /// <value>The current model manager.</value>
        public ICurrentModelManager CurrentModelManager
        {
            get
            {
                return m_CurrentModelManager;
            }
        }

        #endregion

        #region EditReadInstructionCodes

        /// <summary>
        /// Gets or sets the edit read instruction commads.
        /// </summary>
        /// <value>The edit read instruction commands.</value>
        public ICommand EditReadInstructionCodes { get; set; }

        /// <summary>
        /// Does the read instructions.
        /// </summary>
        private async System.Threading.Tasks.Task DoEditReadInstructionCodes()
        {
            if (CanEditRILCodes == RoleAuthorizationType.Enabled)
            {
                // Code type 1 opens the editor on read-instruction codes; Full and ReadOnly both
                // navigate here, so read-only enforcement is left to the editor page.
                m_NavigationService.NavigateTo("EditCodesView", new EditCodesViewNavigationParam { CodeEnumType = 1, CodeType = typeof(InstructionLocationCode) });
            }
            else if (CanEditRILCodes == RoleAuthorizationType.Disabled)
            {
                await Dialogs.AlertAsync("Edit Read Instruction Codes is not permitted.", "Authorization Failed", "Ok", false, false, false);
            }
            else if (CanEditRILCodes == RoleAuthorizationType.ReadOnly)
            {
                m_NavigationService.NavigateTo("EditCodesView", new EditCodesViewNavigationParam { CodeEnumType = 1, CodeType = typeof(InstructionLocationCode) });
            }
        }

        /// <summary>
        /// On appearance.
        /// </summary>
        public async override System.Threading.Tasks.Task OnAppearing()
        {
            // Registered on every appearance and removed in OnDisappearing, so a cancel-read event
            // is handled only while this page is visible and is not handled twice after re-entry.
            base.MessengerInstance.Register<CancelReadAnyEvent>(
                this,
                async (action) => { await m_RadioHelper.FinishCancelRadioAsync(action); });

            // To Refresh UI When Code Page Load For  First Time
            RaisePropertyChanged("Meter");
            
            await base.OnAppearing();
        }

        /// <summary>
        /// On disappearance.
        /// </summary>
        public async override System.Threading.Tasks.Task OnDisappearing()
        {
            // Must pair with the registration in OnAppearing; leaving it out would keep this
            // instance alive in the messenger and run the radio cancel handler from a hidden page.
            base.MessengerInstance.Unregister<CancelReadAnyEvent>(this);

            await base.OnDisappearing();
        }

        #endregion Commands

        #region EditLocationCodes

        /// <summary>
        /// Determines whether this instance can edit location code.
        /// </summary>
        /// <returns><c>true</c> if this instance can edit location code; otherwise, <c>false</c>.</returns>
        private bool CanEditLocationCodes()
        {
            return true;
        }

        /// <summary>
        /// Gets or sets the edit location commads.
        /// </summary>
        /// <value>The edit location commands.</value>
        public ICommand EditLocationCodes { get; set; }

        /// <summary>
        /// Gets the can edit location code role.
        /// </summary>
        /// <value>The can edit RIL codes.</value>
        private RoleAuthorizationType CanEditRILCodes
        {
            get
            {
                // Queried fresh on every read, so a role change takes effect on the next tap; both
                // code editors share the read-instruction permission.
                return DataCollectorRoleManager.Default.GetCurrentUserRolePermissionByName(RoleOperationType.EnableEditMeterLocationAndReadInstructionCodes);
            }
        }

        /// <summary>
        /// Does the location instructions codes.
        /// </summary>
        private async System.Threading.Tasks.Task DoEditLocationCodes()
        {
            if (CanEditRILCodes == RoleAuthorizationType.Enabled)
            {
                // Code type 2 selects meter location codes in the same editor; the code type class
                // is the same as for read instructions.
                m_NavigationService.NavigateTo("EditCodesView", new EditCodesViewNavigationParam { CodeEnumType = 2, CodeType = typeof(InstructionLocationCode) });
            }
            else if (CanEditRILCodes == RoleAuthorizationType.Disabled)
            {
                // Any permission value other than Full, Denied or ReadOnly falls through all
                // branches and the tap does nothing.
                await Dialogs.AlertAsync("Edit Meter Location Codes is not permitted.", "Authorization Failed", "Ok", false, false, false);
            }
            else if (CanEditRILCodes == RoleAuthorizationType.ReadOnly)
            {
                m_NavigationService.NavigateTo("EditCodesView", new EditCodesViewNavigationParam { CodeEnumType = 2, CodeType = typeof(InstructionLocationCode) });
            }
        }

        /// <summary>
        /// Determines whether this instance can edit read instruction codes.
        /// </summary>
        /// <returns><c>true</c> if this instance can edit read instruction codes; otherwise, <c>false</c>.</returns>
        private bool CanEditReadInstructionCodes()
        {
            return true;
        }

        #endregion

        #region Functions
        /// <summary>
        /// Initializes the commands.
        /// </summary>
        private void InitializeCommands()
        {
            // The can-execute checks always return true, so both buttons stay enabled and the
            // permission is checked only when the command runs.
            EditReadInstructionCodes = new RelayCommand(async () => await DoEditReadInstructionCodes(), CanEditReadInstructionCodes);
            EditLocationCodes = new RelayCommand(async () => await DoEditLocationCodes(), CanEditLocationCodes);
        }
        #endregion Functions
    }
}
