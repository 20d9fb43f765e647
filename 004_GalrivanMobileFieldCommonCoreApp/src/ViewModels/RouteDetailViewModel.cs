using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Field.Common.CoreApplication.AppControllers;
using Galrivan.Mobile.Field.Common.CoreApplication.Auth;
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Optical;
using Galrivan.Mobile.Field.Common.CoreApplication.Properties;
using Galrivan.Mobile.Field.Common.CoreApplication.Wand;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
    /// <summary>
    /// View Model for RouteDetailView, the meter-reading screen of the current meter session:
    /// the reading panel, the read entry keyboard, paging through the meter sessions and the
    /// pages of the current meter.
    /// </summary>
    public class RouteDetailViewModel : RouteDetailViewModelBase
    {
        readonly IViewControlFactory m_ControlFactory;

        // The read entry panel, made once by the control factory and shown again after each dialog
        View m_MainReadEntry;

        public RouteDetailViewModel(IMobileNavigationService navigationService, IRepository repository, ICurrentModelManager currentModelManager,
            IAppSettings appSettings, ITelemetryManager telemetryManager, IDriveByState driveByState, IServerCommunicationController serverCommunicationController, IDialogs dialogs,
            IRadioManager radioManager, IRadioHelper radioHelper, ICurrentLocationManager currentLocationManager, IViewControlFactory controlFactory, IAuthTokenHelper authTokenHelper,
            ILicenseCheck licenseCheck, IRadioRegistrar radioRegistrar)
            : base(navigationService, repository, currentModelManager, appSettings, telemetryManager, serverCommunicationController, dialogs, driveByState, radioManager, radioHelper, currentLocationManager, controlFactory, authTokenHelper, licenseCheck, radioRegistrar)
        {
            m_ControlFactory = controlFactory;
            DisplayConfig = new DisplayConfigurationManager(currentModelManager, repository);
            AccountInfoCommand = new RelayCommand(() => m_NavigationService.NavigateTo(ViewConstants.CustomerInfoView));
            MeterInfoCommand = new RelayCommand(() => m_NavigationService.NavigateTo(ViewConstants.MeterInfoView));
            ChangeMeterCommand = new RelayCommand(() => m_NavigationService.NavigateTo(ViewConstants.ChangeMeterView));
            ShowCodesCommand = new RelayCommand(() => m_NavigationService.NavigateTo(ViewConstants.CodesView));
            ShowTroubleCodesCommand = new RelayCommand(() => m_NavigationService.NavigateTo(ViewConstants.EditTroubleCodesView));
            SkipReadingCommand = new RelayCommand(() => m_NavigationService.NavigateTo(ViewConstants.SkipCodesView));
            PhotosCommand = new RelayCommand(() => m_NavigationService.NavigateTo(ViewConstants.PhotoGridView));
            MeterMapCommand = new RelayCommand(() => m_NavigationService.NavigateTo(ViewConstants.MapView, MapMode.Meter));
            CaptureGpsCommand = new RelayCommand(() => m_NavigationService.NavigateTo(ViewConstants.CaptureGpsView));
            ResequenceMeterCommand = new RelayCommand(async () => await m_NavigationService.PushModalAsync(ViewConstants.ResequenceView));
            LogABreakCommand = new RelayCommand(async () => await m_NavigationService.PushModalAsync(ViewConstants.BreakView));
            AamrListCommand = new RelayCommand(() => m_NavigationService.NavigateTo(ViewConstants.AdvancedAMRListView));
            DisplayAlertsCommand = new RelayCommand(() => m_NavigationService.NavigateTo(ViewConstants.AlertsView));
            SearchCommand = new RelayCommand(Search);
            MenuCommand = new RelayCommand(async () => await ShowMenuAsync());
            ChangeProcessingDirectionCommand = new RelayCommand(ChangeProcessingDirection);
            ChangePageCommand = new RelayCommand<PageChangeType>(async type => await ChangePageAsync(type));
            NextMissedPageCommand = new RelayCommand<NextBy>(async by => await MoveToAsync(by, null));
            CustomKeyboardCommand = new RelayCommand<string>(key => MeterReadTextBoxContents += key);
            CustomKeyboardBackCommand = new RelayCommand(RemoveLastKey);
            ClearCurrentReadingCommand = new RelayCommand(() => MeterReadTextBoxContents = string.Empty);
            CustomKeyboardDoneCommand = new RelayCommand(async () => await SaveKeyedReadAsync());
            InitializeReadButtons(radioManager, radioHelper);
            InitializeReadingCommands(licenseCheck);
        }

        #region commands
        public ICommand AccountInfoCommand { get; }
        public ICommand MeterInfoCommand { get; }
        public ICommand ChangeMeterCommand { get; }
        public ICommand ShowCodesCommand { get; }
        public ICommand ShowTroubleCodesCommand { get; }
        public ICommand SkipReadingCommand { get; }
        public ICommand PhotosCommand { get; }
        public ICommand MeterMapCommand { get; }
        public ICommand CaptureGpsCommand { get; }
        public ICommand ResequenceMeterCommand { get; }
        public ICommand LogABreakCommand { get; }
        public ICommand AamrListCommand { get; }
        public ICommand DisplayAlertsCommand { get; }
        public ICommand SearchCommand { get; }
        public ICommand MenuCommand { get; }
        public ICommand ChangeProcessingDirectionCommand { get; }
        public ICommand ChangePageCommand { get; }
        public ICommand NextMissedPageCommand { get; }
        public ICommand CustomKeyboardCommand { get; }
        public ICommand CustomKeyboardBackCommand { get; }
        public ICommand ClearCurrentReadingCommand { get; }
        public ICommand CustomKeyboardDoneCommand { get; }
        #endregion

        /// <summary>
        /// The rows of the read entry panel, laid out as the display configuration says.
        /// </summary>
        public DisplayConfigurationManager DisplayConfig { get; }

        public int AllActiveRoutesReadMeterSessionCount => CurrentModelManager.ActiveRoutes.Sum(route => route.ReadMeterSessionCount);

        public int AllActiveRoutesSkippedMeterSessionCount => CurrentModelManager.ActiveRoutes.Sum(route => route.SkippedMeterSessionCount);

        public int AllActiveRoutesMissedMeterSessionCount => CurrentModelManager.ActiveRoutes.Sum(route => route.MissedMeterSessionCount);

        MeterSession CurrentMeterSession => CurrentModelManager.CurrentMeterSessionInfo?.MeterSession;

        /// <summary>
        /// The current meter session holds no read or skip yet.
        /// </summary>
        public bool IsNotProcessed => CurrentMeterSession?.ReadCode == ReadCodeType.Missed;

        /// <summary>
        /// The keyed reading shows while the meter is not processed; afterwards its stored read or
        /// skip reason does.
        /// </summary>
        public bool IsMeterReadTextBoxVisible => IsNotProcessed;

        public bool IsSkipReasonVisible => CurrentMeterSession?.IsSkipped == true;

        public bool DisplayReadEntry => CurrentMeterSession != null && !IsNotProcessed && !IsSkipReasonVisible;

        public string ClearReconnectText => "Clear";

        public IRepository Repository => dpl;

        /// <summary>
        /// The page's read entry keyboard, handed over by the page once it is created.
        /// </summary>
        public IMeterReadKeyboard MeterReadKeyboard { get; set; }

        /// <summary>
        /// The toolbar's secondary items, which the page moves here where they go into the menu.
        /// </summary>
        public List<ToolbarItem> SecondaryItems { get; } = new List<ToolbarItem>();

        View m_ReadingPanel;
        /// <summary>
        /// The content shown in the reading area (the read entry or a reading in progress).
        /// </summary>
        public View ReadingPanel
        {
            get => m_ReadingPanel;
            set => Set(ref m_ReadingPanel, value);
        }

        string m_MeterReadTextBoxContents = string.Empty;
        /// <summary>
        /// The reading keyed so far.
        /// </summary>
        public string MeterReadTextBoxContents
        {
            get => m_MeterReadTextBoxContents;
            set => Set(ref m_MeterReadTextBoxContents, value);
        }

        public string SearchIcon => "Action_Search.png";

        ReadMethod? CurrentReadMethod => CurrentModelManager.CurrentMeterSessionInfo?.ReadMethod;

        bool IsRadioRead => CurrentReadMethod == ReadMethod.WalkBy || CurrentReadMethod == ReadMethod.DriveBy;

        public bool IsEndpointIdTextVisible => IsRadioRead;

        public bool IsReadEndpointButtonVisible => IsRadioRead;

        public bool IsReadAheadButtonVisible => IsRadioRead;

        public bool IsReadAnyButtonVisible => IsRadioRead;

        public bool HasNoOutstandingPromptedAAMRReads => CurrentModelManager.CurrentMeterSessionInfo?.HasOutstandingPrompted == false;

        public bool IsWandReadActive => CurrentReadMethod == ReadMethod.ScannedRemote;

        public bool IsOpticalReadActive => CurrentReadMethod == ReadMethod.Optical || CurrentReadMethod == ReadMethod.OpticalTOU;

        public bool IsReadOpticalButtonVisible => IsOpticalReadActive;

        public bool IsGen5ReadActive => CurrentReadMethod == ReadMethod.Gen5;

        public bool IsReadGen5ButtonVisible => IsGen5ReadActive;

        public bool IsMACAddressTextVisible => IsGen5ReadActive;

        /// <summary>
        /// The read entry keyboard shows for a meter read by hand (or set to a manual read);
        /// otherwise only the paging keys.
        /// </summary>
        public bool IsKeyboardVisible => CurrentReadMethod == ReadMethod.Manual || IsManualReadSet;

        public bool IsNavigationKeyboardVisible => !IsKeyboardVisible;

        /// <summary>
        /// The page shows the current meter session: it becomes the route's detail view and its
        /// read-method dependent parts are read again.
        /// </summary>
        public override async Task OnAppearing()
        {
            await base.OnAppearing();
            CurrentModelManager.CurrentRouteDetails = this;
            ShowMainReadEntry();
            MeterReadKeyboard?.RegisterHardwareKeyboard();
            m_RadioManager.EndpointRead += RadioReadSaved;
            RaiseCurrentMeterSessionChanged();
        }

        public override async Task OnDisappearing()
        {
            MeterReadKeyboard?.UnRegisterHardwareKeyboard();
            m_RadioManager.EndpointRead -= RadioReadSaved;
            await base.OnDisappearing();
        }

        /// <summary>
        /// The reading area shows the read entry panel of the current meter.
        /// </summary>
        void ShowMainReadEntry()
        {
            if (m_MainReadEntry == null)
            {
                m_MainReadEntry = (View)m_ControlFactory.GetControlByName(ViewControlFactory.MAIN_METER_READING_CONTROL);
            }
            ReadingPanel = m_MainReadEntry;
        }

        void RaiseCurrentMeterSessionChanged()
        {
            MeterReadTextBoxContents = string.Empty;
            if (CurrentModelManager.CurrentMeterSessionInfo != null)
            {
                DisplayConfig.Reload();
            }
            RaisePropertyChanged(nameof(CurrentModelManager));
            foreach (string name in new[] { nameof(IsEndpointIdTextVisible), nameof(IsReadEndpointButtonVisible), nameof(IsReadAheadButtonVisible),
                nameof(IsReadAnyButtonVisible), nameof(HasNoOutstandingPromptedAAMRReads), nameof(IsWandReadActive), nameof(IsOpticalReadActive),
                nameof(IsReadOpticalButtonVisible), nameof(IsGen5ReadActive), nameof(IsReadGen5ButtonVisible), nameof(IsMACAddressTextVisible),
                nameof(IsKeyboardVisible), nameof(IsNavigationKeyboardVisible), nameof(IsNotProcessed), nameof(IsMeterReadTextBoxVisible),
                nameof(IsSkipReasonVisible), nameof(DisplayReadEntry), nameof(AllActiveRoutesReadMeterSessionCount),
                nameof(AllActiveRoutesSkippedMeterSessionCount), nameof(AllActiveRoutesMissedMeterSessionCount) })
            {
                RaisePropertyChanged(name);
            }
            RaiseReadingCommandsChanged();
        }

        /// <summary>
        /// Moves to the next meter session the paging key asks for: Next in the system's
        /// processing direction, Previous against it.
        /// </summary>
        Task ChangePageAsync(PageChangeType type)
        {
            ProcessingDirection direction = CurrentModelManager.SystemProcessingDirection;
            if (type == PageChangeType.Previous)
            {
                direction = direction == ProcessingDirection.FrontToBack ? ProcessingDirection.BackToFront : ProcessingDirection.FrontToBack;
            }
            return MoveToAsync(NextBy.MeterSession, direction);
        }

        async Task MoveToAsync(NextBy by, ProcessingDirection? direction)
        {
            await CurrentModelManager.GetNext(by, direction, ViewConstants.RouteDetailView);
            RaiseCurrentMeterSessionChanged();
        }

        public override Task<PageChangeResult> GoToNextPage(NextBy by)
        {
            return GoToNextPageAsync(by);
        }

        async Task<PageChangeResult> GoToNextPageAsync(NextBy by)
        {
            PageChangeResult result = await base.GoToNextPage(by);
            RaiseCurrentMeterSessionChanged();
            return result;
        }

        /// <summary>
        /// Done on the read keyboard: the keyed reading becomes the meter session's keyed read; out
        /// of its high/low limits it goes to re-entry, else the best read of the session is worked
        /// out and saved (IMeterSessionHelper), the meter list takes it, and the next meter session
        /// comes up.
        /// </summary>
        async Task SaveKeyedReadAsync()
        {
            MeterSessionInfoProxy info = CurrentModelManager.CurrentMeterSessionInfo;
            if (info == null || string.IsNullOrEmpty(MeterReadTextBoxContents))
            {
                return;
            }

            MeterSession meterSession = info.MeterSession;
            meterSession.MeterValue = MeterReadTextBoxContents;
            // A read outside its limits is keyed again (after the meter number, when the session
            // validates by it) before it is saved.
            meterSession.ReadCondition = ReadValidator.GetReadConditionType(info.Meter, meterSession, ReadCalculator.ConvertRead(MeterReadTextBoxContents));
            if (meterSession.HasFailedReadCondition)
            {
                meterSession.CurrentValidationFailureCount += 1;
                m_NavigationService.NavigateTo(meterSession.TypeOfReadValidation == ReadValidationType.MeterNumber ? ViewConstants.MeterNumberValidationView : ViewConstants.ReadValidationReEntryView);
                return;
            }
            await SaveReadAsync(info, IsManualReadSet ? ReadCodeType.KeyedOptical : ReadCodeType.Keyed);
        }

        /// <summary>
        /// The read is stamped with its code and time, the best read of the session is worked out
        /// and saved (IMeterSessionHelper), the meter list takes it, and the next meter session
        /// comes up.
        /// </summary>
        async Task SaveReadAsync(MeterSessionInfoProxy info, ReadCodeType readCode)
        {
            MeterSession meterSession = info.MeterSession;
            meterSession.ReadCode = readCode;
            meterSession.ReadDateTime = DateTimeOffset.Now;
            SimpleIoc.Default.GetInstance<IMeterSessionHelper>().ApplyReadStatistics(meterSession);
            CurrentModelManager.UpdateMeterInformation(info.Meter, meterSession);

            await ChangePageAsync(PageChangeType.Next);
        }

        void ChangeProcessingDirection()
        {
            CurrentModelManager.SystemProcessingDirection = CurrentModelManager.SystemProcessingDirection == ProcessingDirection.FrontToBack
                ? ProcessingDirection.BackToFront : ProcessingDirection.FrontToBack;
        }

        void RemoveLastKey()
        {
            if (MeterReadTextBoxContents.Length > 0)
            {
                MeterReadTextBoxContents = MeterReadTextBoxContents.Substring(0, MeterReadTextBoxContents.Length - 1);
            }
        }

        /// <summary>
        /// Searching goes to the meter list, which has the search panel.
        /// </summary>
        void Search()
        {
            _ = m_NavigationService.NavigateToMeterListAsync();
        }

        /// <summary>
        /// The menu (iOS): the secondary toolbar items as an action sheet; the one chosen runs its
        /// command.
        /// </summary>
        async Task ShowMenuAsync()
        {
            string choice = await Dialogs.ActionSheetAsync(null, "Cancel", null, SecondaryItems.Select(item => item.Text).ToArray());
            ToolbarItem chosen = SecondaryItems.FirstOrDefault(item => item.Text == choice);
            if (chosen?.Command != null && chosen.Command.CanExecute(chosen.CommandParameter))
            {
                chosen.Command.Execute(chosen.CommandParameter);
            }
        }

        #region set manual read, customer supplied read, survey, pass-by and Gen5 reads, back
        // The menu's Set Manual Read, Customer Supplied Read and Survey, the pass-by meter's Enter
        // and the Gen5 meter's read button; their texts and visibility follow the current meter.
        ILicenseCheck m_LicenseCheck;

        public ICommand SetManualReadCommand { get; private set; }
        public ICommand CustomerSuppliedReadCommand { get; private set; }
        public ICommand MeterSurveyCommand { get; private set; }
        public ICommand PassByEnterCommand { get; private set; }
        public ICommand ReadGenXCommand { get; private set; }

        void InitializeReadingCommands(ILicenseCheck licenseCheck)
        {
            m_LicenseCheck = licenseCheck;
            SetManualReadCommand = new RelayCommand(SetManualRead, () => CanSetManualRead);
            CustomerSuppliedReadCommand = new RelayCommand(SetCustomerSupplied, () => CurrentMeterSession != null);
            MeterSurveyCommand = new RelayCommand(async () => await ShowMeterSurveyAsync());
            PassByEnterCommand = new RelayCommand(async () => await SavePassByReadAsync());
            ReadGenXCommand = new RelayCommand(async () => await ReadGenXAsync());
        }

        /// <summary>
        /// The optical meter is read by keyed entry instead of the probe.
        /// </summary>
        public bool IsManualReadSet => CurrentMeterSession?.OverrideOpticalProbeToManual == true;

        public string SetManualCommandText => IsManualReadSet ? "Set Optical Read" : "Set Manual Read";

        /// <summary>
        /// An optical meter not read yet may be set to a manual read when its reading collects a
        /// manual read if the probe fails (Meter.OpticalCanReadManual), and set back to the probe.
        /// </summary>
        bool CanSetManualRead => IsOpticalReadActive && IsNotProcessed
            && (IsManualReadSet || CurrentModelManager.CurrentMeterSessionInfo.Meter.OpticalCanReadManual());

        void SetManualRead()
        {
            MeterSession meterSession = CurrentMeterSession;
            meterSession.OverrideOpticalProbeToManual = !IsManualReadSet;
            dpl.UpdateMeterSession(meterSession);
            MeterReadTextBoxContents = string.Empty;
            RaiseReadingCommandsChanged();
        }

        public string CustomerSuppliedCommandText => CurrentMeterSession?.CustomerSupplied == true ? "Clear Customer Supplied Read" : "Customer Supplied Read";

        /// <summary>
        /// Marks the current meter's read as supplied by the customer, or clears the mark; the
        /// reading indicators show it.
        /// </summary>
        void SetCustomerSupplied()
        {
            MeterSessionInfoProxy info = CurrentModelManager.CurrentMeterSessionInfo;
            info.MeterSession.CustomerSupplied = !info.MeterSession.CustomerSupplied;
            dpl.UpdateMeterSession(info.MeterSession);
            info.RaisePropertyChanged(nameof(MeterSessionInfoProxy.MeterSession));
            RaiseReadingCommandsChanged();
        }

        /// <summary>
        /// The current meter's surveys, which the survey panel (SurveyControl) shows and edits.
        /// </summary>
        public SurveyList SurveyModel => CurrentModelManager.CurrentMeterSessionInfo?.Meter.SurveyModel;

        /// <summary>
        /// Survey: the meter's surveys in the reading area; Complete saves the answers and Cancel
        /// puts back the ones given before, each returning to the read entry.
        /// </summary>
        async Task ShowMeterSurveyAsync()
        {
            SurveyList surveys = SurveyModel;
            if (surveys == null || !surveys.HasSurveysOfType(SurveyDisplayIndicator.Any, CurrentModelManager.ActiveRoutes))
            {
                await Dialogs.AlertAsync("No surveys available to display for this meter.", "Surveys", "Ok");
                return;
            }
            var panel = (SurveyControl)m_ControlFactory.GetControlByName(ViewControlFactory.SURVEY_CONTROL);
            panel.OnDone = async () => { if (await surveys.IsDone()) ShowMainReadEntry(); };
            panel.OnCancel = async () => { if (await surveys.CanCancel()) ShowMainReadEntry(); };
            RaisePropertyChanged(nameof(SurveyModel));
            ReadingPanel = panel;
        }

        /// <summary>
        /// Enter shows for a pass-by meter not read yet.
        /// </summary>
        public bool IsPassbyReadActive => CurrentMeterSession?.IsPassby == true && IsNotProcessed;

        /// <summary>
        /// Enter: the pass-by meter is done with a pass-by read, saved as a keyed read is, and the
        /// next meter session comes up.
        /// </summary>
        async Task SavePassByReadAsync()
        {
            MeterSessionInfoProxy info = CurrentModelManager.CurrentMeterSessionInfo;
            if (!IsPassbyReadActive)
            {
                return;
            }
            await SaveReadAsync(info, ReadCodeType.Passby);
        }

        /// <summary>
        /// The Gen5 meter's read button (Read Endpoint) reads its endpoint as Read Endpoint does,
        /// where the Gen5 licence allows it; otherwise the user is told.
        /// </summary>
        async Task ReadGenXAsync()
        {
            if (!m_LicenseCheck.GenXCheck)
            {
                await Dialogs.AlertAsync("This device is not licensed to read Gen5 meters.", "License", "Ok");
                return;
            }
            await ReadRadioAsync(RadioCommandMode.TargetedRead);
        }

        /// <summary>
        /// Read Endpoint spans the row unless the radio buttons beside it show (no prompted
        /// two-way request outstanding, and a radio meter).
        /// </summary>
        public bool HasNoOutstandingPromptedAAMRReadsandhasRFAudit => HasNoOutstandingPromptedAAMRReads && (IsReadAheadButtonVisible || IsReadAnyButtonVisible);

        void RaiseReadingCommandsChanged()
        {
            foreach (string name in new[] { nameof(SetManualCommandText), nameof(IsKeyboardVisible), nameof(IsNavigationKeyboardVisible),
                nameof(CustomerSuppliedCommandText), nameof(IsPassbyReadActive), nameof(HasNoOutstandingPromptedAAMRReadsandhasRFAudit) })
            {
                RaisePropertyChanged(name);
            }
            ((RelayCommand)SetManualReadCommand).RaiseCanExecuteChanged();
            ((RelayCommand)CustomerSuppliedReadCommand).RaiseCanExecuteChanged();
        }

        /// <summary>
        /// A radio read saved to any meter (Read Ahead, Read Any) changes the route counts shown;
        /// one of the current meter shows its read.
        /// </summary>
        void RadioReadSaved(object sender, SaveEndpointReadResult result)
        {
            if (result.MSIUpdated)
            {
                ThreadHelper.RunOnMainThread(() =>
                {
                    if (result.EndpointRead.EndpointId == CurrentModelManager.CurrentMeterSessionInfo?.EndpointId)
                    {
                        RaiseCurrentMeterSessionChanged();
                        return;
                    }
                    RaisePropertyChanged(nameof(AllActiveRoutesReadMeterSessionCount));
                    RaisePropertyChanged(nameof(AllActiveRoutesSkippedMeterSessionCount));
                    RaisePropertyChanged(nameof(AllActiveRoutesMissedMeterSessionCount));
                });
            }
        }

        /// <summary>
        /// Back from the reading screen (the root of its page) returns to the meter list.
        /// </summary>
        public override bool OnBackButtonPressed()
        {
            _ = m_NavigationService.NavigateToMeterListAsync();
            return true;
        }
        #endregion

        #region radio read buttons
        // Read Endpoint (ReadAMRCommand), Read Ahead, Read Any and drive-by (ReadContinuousCommand):
        // the meter sessions to read go to the radio manager's endpoint list, then the radio helper
        // starts the radio in the button's mode. A targeted read stops once the meter is read.
        IRadioManager m_RadioManager;
        IRadioHelper m_RadioHelper;

        public ICommand ReadAMRCommand { get; private set; }
        public ICommand ReadAheadCommand { get; private set; }
        public ICommand ReadAnyCommand { get; private set; }

        void InitializeReadButtons(IRadioManager radioManager, IRadioHelper radioHelper)
        {
            m_RadioManager = radioManager;
            m_RadioHelper = radioHelper;
            ReadAMRCommand = new RelayCommand(async () => await ReadRadioAsync(RadioCommandMode.TargetedRead));
            ReadAheadCommand = new RelayCommand(async () => await ReadRadioAsync(RadioCommandMode.ReadAhead));
            ReadAnyCommand = new RelayCommand(async () => await ReadRadioAsync(RadioCommandMode.ReadAny));
        }

        /// <summary>
        /// Starts the radio in the mode, or stops it when it already reads in that mode. Read
        /// Endpoint reads the current meter; Read Ahead the current and the following missed radio
        /// meters; Read Any and drive-by every radio meter of the active routes.
        /// </summary>
        internal async Task<bool> ReadRadioAsync(RadioCommandMode mode)
        {
            if (m_RadioManager.IsInRunningState && m_RadioManager.Mode == mode)
            {
                m_RadioHelper.CancelRadio();
                return false;
            }
            MeterSessionInfoProxy current = CurrentModelManager.CurrentMeterSessionInfo;
            IEnumerable<MeterSessionInfoProxy> sessions;
            if (mode == RadioCommandMode.TargetedRead)
            {
                sessions = current == null ? Enumerable.Empty<MeterSessionInfoProxy>() : new[] { current };
            }
            else
            {
                sessions = CurrentModelManager.AllMeterSessionInfoProxyList
                    .Where(item => item.ReadMethod == ReadMethod.WalkBy || item.ReadMethod == ReadMethod.DriveBy);
                if (mode == RadioCommandMode.ReadAhead)
                {
                    sessions = sessions.Where(item => item == current || item.ReadStatus == MeterReadStatus.Missed);
                }
            }
            foreach (var item in sessions.ToList())
            {
                m_RadioManager.ProcessMSIFromBuffer(item, mode);
            }
            if (mode == RadioCommandMode.TargetedRead)
            {
                m_RadioManager.EndpointRead -= TargetedEndpointRead;
                m_RadioManager.EndpointRead += TargetedEndpointRead;
            }
            return await m_RadioHelper.StartRadio(mode);
        }

        void TargetedEndpointRead(object sender, SaveEndpointReadResult result)
        {
            if (result.MSIUpdated && m_RadioManager.TargetedReadFound)
            {
                m_RadioManager.EndpointRead -= TargetedEndpointRead;
                m_RadioHelper.CancelRadio();
                ThreadHelper.RunOnMainThread(RaiseCurrentMeterSessionChanged);
            }
        }
        #endregion

        #region optical and wand read buttons
        // Read Optical reads the current meter with the optical probe (IOpticalReadingService, which
        // needs the optical licence). Read Wand stores the reading of the register the Bluetooth wand
        // is held to as the current meter session's wand read; Unload Wand stores the reads the wand
        // holds in the unread wand meter sessions of the active routes with their device ids. Both
        // need a platform that supports the wand and a data collector with the Bluetooth wand.
        ICommand m_ReadOpticalCommand;
        ICommand m_ReadWandCommand;
        ICommand m_UnloadWandCommand;

        public ICommand ReadOpticalCommand => m_ReadOpticalCommand ?? (m_ReadOpticalCommand = new RelayCommand(async () => await ReadOpticalAsync()));

        public ICommand ReadWandCommand => m_ReadWandCommand ?? (m_ReadWandCommand = new RelayCommand(async () => await ReadWandAsync()));

        public ICommand UnloadWandCommand => m_UnloadWandCommand ?? (m_UnloadWandCommand = new RelayCommand(async () => await UnloadWandAsync()));

        BluetoothWand Wand => new BluetoothWand(SimpleIoc.Default.GetInstance<IBluetooth>(), SimpleIoc.Default.GetInstance<IBluetoothSocket>(), AppSettings);

        /// <summary>
        /// The probe reads the current meter; the screen shows its read or the meter as it is left.
        /// </summary>
        async Task ReadOpticalAsync()
        {
            await SimpleIoc.Default.GetInstance<IOpticalReadingService>().ReadOpticalMeter();
            RaiseCurrentMeterSessionChanged();
        }

        /// <summary>
        /// The wand's reading is saved for the current meter session. A device id other than the
        /// session's is refused and counted as a bad read; once a read failed, the data collector may
        /// allow the mismatch (WandReads_AllowDeviceIDMismatchAfterFailure), and the reading is saved
        /// with the wand's device id.
        /// </summary>
        public async Task ReadWandAsync()
        {
            MeterSessionInfoProxy info = CurrentModelManager.CurrentMeterSessionInfo;
            if (info == null || !await IsWandAvailableAsync(info))
            {
                return;
            }
            WandReading read = await Wand.ReadAsync();
            if (read.ComError)
            {
                await Dialogs.AlertAsync("The wand did not give a reading (" + read.ComErrorCode + ").", Resources.RouteDetailView_Button_ReadWand);
                return;
            }
            MeterSession meterSession = info.MeterSession;
            // A device id with a digit the wand could not read is saved with its corruption indicator.
            bool mismatch = !read.IdDigitTypeError && !string.IsNullOrEmpty(meterSession.DeviceID) && read.DeviceID != meterSession.DeviceID;
            if (mismatch && ((meterSession.BadReadCount ?? 0) == 0 ||
                !dpl.DataCollectorCache.GetHandheldParameterValue<bool>(DataCollectorParameterNames.WandReads_AllowDeviceIDMismatchAfterFailure)))
            {
                meterSession.BadReadCount = (meterSession.BadReadCount ?? 0) + 1;
                dpl.UpdateMeterSession(meterSession);
                await Dialogs.AlertAsync(string.Format("The wand read device {0}, not this meter's {1}. Read the meter again.", read.DeviceID, meterSession.DeviceID), "Device ID Mismatch");
                return;
            }
            SaveWandRead(info, read, mismatch);
            RaiseCurrentMeterSessionChanged();
        }

        /// <summary>
        /// Each read the wand holds goes to the unread wand meter session with its device id.
        /// </summary>
        async Task UnloadWandAsync()
        {
            if (!await IsWandAvailableAsync(CurrentModelManager.CurrentMeterSessionInfo))
            {
                return;
            }
            List<WandReading> reads = await Wand.UnloadAsync();
            if (reads.Any(read => read.ComError))
            {
                await Dialogs.AlertAsync("The wand could not be unloaded (" + reads.First(read => read.ComError).ComErrorCode + ").", Resources.RouteDetailView_Button_UnloadWand);
                return;
            }
            int saved = 0;
            foreach (WandReading read in reads)
            {
                MeterSessionInfoProxy info = CurrentModelManager.AllMeterSessionInfoProxyList.FirstOrDefault(item => item.ReadMethod == ReadMethod.ScannedRemote
                    && item.MeterSession.ReadCode == ReadCodeType.Missed && item.MeterSession.DeviceID == read.DeviceID);
                if (info != null)
                {
                    SaveWandRead(info, read, false);
                    saved++;
                }
            }
            RaiseCurrentMeterSessionChanged();
            await Dialogs.AlertAsync(string.Format("{0} of {1} wand reads saved; {2} matched no unread wand meter.", saved, reads.Count, reads.Count - saved), Resources.RouteDetailView_Button_UnloadWand);
        }

        /// <summary>
        /// The reading formatted to the session's dials and decimals; one whose digits all came
        /// through is checked against the session's high/low limits.
        /// </summary>
        void SaveWandRead(MeterSessionInfoProxy info, WandReading read, bool mismatch)
        {
            MeterSession meterSession = info.MeterSession;
            read.FormattedReading = WalkByController.FormatPreviousReadWithDialsDecimals(read.Reading, meterSession.NumberDials, meterSession.NumberDecimals);
            bool validate = !read.ReadDigitTypeError;
            meterSession.ReadCondition = validate
                ? ReadValidator.GetReadConditionType(info.Meter, meterSession, ReadCalculator.ConvertRead(WalkByController.GetRawRead(read.FormattedReading)))
                : ReadConditionType.None;
            SimpleIoc.Default.GetInstance<IMeterSessionHelper>().SaveWandReading(mismatch, read, validate, meterSession);
            CurrentModelManager.UpdateMeterInformation(info.Meter, meterSession);
        }

        async Task<bool> IsWandAvailableAsync(MeterSessionInfoProxy info)
        {
            if (!WandHelper.IsOSSupported)
            {
                await Dialogs.AlertAsync(WandHelper.UnsupportedOSDialogMessage(info?.DisplayId), WandHelper.UnsupportedOSDialogTitle);
                return false;
            }
            if (dpl.DataCollectorCache.DataCollectorInfo?.BlueToothWandEnabled != true)
            {
                await Dialogs.AlertAsync("This device has no Bluetooth wand enabled.", Resources.RouteDetailView_Button_ReadWand);
                return false;
            }
            return true;
        }
        #endregion
    }
}
