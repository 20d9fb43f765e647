using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using GalaSoft.MvvmLight.Ioc;
using Xamarin.Forms;
using Galrivan.Mobile.Field.Common.CoreApplication.AppControllers;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using Galrivan.Mobile.Field.Common.CoreApplication.Events;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Interfaces;

namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
    /// <summary>
    /// A keyed read that failed its high/low validation is keyed again. The same reading again
    /// confirms it, a reading within the limits replaces it; either is saved with its condition
    /// and the reading screen moves on to the next meter. Another reading that fails again becomes
    /// the pending read, to be keyed once more.
    /// </summary>
    public class ReadValidationReEntryViewModel : ViewModelBase<MeterSession>
    {
        #region Private Members

        private readonly ICurrentModelManager m_CurrentModelManager;

        private readonly IRepository m_Repo;

        private readonly IMeterSessionHelper m_MeterSessionHelper;

        private string m_PendingRead;

        private bool m_PhotoIsUpdating;

        #endregion

        #region Constructor

        [PreferredConstructor]
        public ReadValidationReEntryViewModel(IMobileNavigationService navigationService,
                                    IRepository repository,
                                    ICurrentModelManager currentModelManager,
                                    IMeterSessionHelper meterSessionHelper,
                                    ITelemetryManager telemetryManager,
                                    IDialogs dialogs)
            : base(navigationService, telemetryManager, dialogs, currentModelManager.CurrentMeterSessionInfo.MeterSession)
        {
            m_CurrentModelManager = currentModelManager;
            m_Repo = repository;
            m_MeterSessionHelper = meterSessionHelper;

            // The read keyed first waits as the pending read; the entry starts empty.
            m_PendingRead = Model.MeterValue;
            Model.MeterValue = string.Empty;

            CustomKeyboardCommand = new Command<string>(key => SetReading(Model.MeterValue + key));
            CustomKeyboardBackCommand = new Command(() => SetReading(string.IsNullOrEmpty(Model.MeterValue) ? string.Empty : Model.MeterValue.Substring(0, Model.MeterValue.Length - 1)));
            CustomKeyboardDoneCommand = new Command(async () => await ConfirmReading());
            ClearCurrentReadingCommand = new Command(async () => await ClearCurrentReading());
            ChangePageCommand = new Command(() => OnBackButtonPressed());
            NextMissedPageCommand = new Command(() => OnBackButtonPressed());
            CameraCommand = new Command(() => m_NavigationService.NavigateTo(ViewConstants.PhotoGridView));
        }

        #endregion

        #region Commands

        public ICommand CustomKeyboardCommand { get; }

        public ICommand CustomKeyboardBackCommand { get; }

        public ICommand CustomKeyboardDoneCommand { get; }

        public ICommand ClearCurrentReadingCommand { get; }

        public ICommand ChangePageCommand { get; }

        public ICommand NextMissedPageCommand { get; }

        public ICommand CameraCommand { get; }

        #endregion

        #region Public Properties

        public string Title => "Verify Reading";

        public MeterSessionInfoProxy CurrentMeterSessionInfo => m_CurrentModelManager.CurrentMeterSessionInfo;

        public Customer CurrentCustomer => CurrentMeterSessionInfo.Customer;

        public Meter CurrentMeter => CurrentMeterSessionInfo.Meter;

        public MeterSession CurrentMeterSession => Model;

        public string ValidationCondition => ReadValidator.ValidationString(Model);

        /// <summary>
        /// The reading keyed before, which the re-entry must match.
        /// </summary>
        public string PendingRead
        {
            get { return m_PendingRead; }
            set { Set(ref m_PendingRead, value); }
        }

        public bool CanShowPendingRead => DataCollectorProfileManager.Default.GetProfilePropertyValue(ProfilePropertyNames.DisplayPendingReadOnValidationScreen, false);

        /// <summary>
        /// The reading is keyed again on the page's own keyboard.
        /// </summary>
        public bool IsKeyboardVisible => true;

        public bool IsValidationPhotoRequired => DataCollectorProfileManager.Default.GetProfilePropertyValue(ProfilePropertyNames.RequirePhotoValidation, false);

        public bool IsPhotoRequiredAndNotTaken => IsValidationPhotoRequired && m_Repo.GetMeterPhotoCountByDescription(Model.MeterId, "Validation") == 0;

        /// <summary>
        /// The meter's validation photo (the newest described "Validation"); null until one is taken.
        /// </summary>
        public Photo ValidationPhoto => m_Repo.GetMeterPhotos(Model.MeterId)?.Where(photo => photo.Description == "Validation").OrderBy(photo => photo.DateTimeUTC).LastOrDefault();

        public bool PhotoIsUpdating
        {
            get { return m_PhotoIsUpdating; }
            set { Set(ref m_PhotoIsUpdating, value); }
        }

        public ImageSource WhiteCamera => ImageSourceHelper.FromFile("whitecamera.png");

        #endregion

        #region ViewModelBase Overrides

        public async override Task OnAppearing()
        {
            MessengerInstance.Send<HideBackButtonEvent>(new HideBackButtonEvent(true));
            await base.OnAppearing();
            RaisePropertyChanged(nameof(IsPhotoRequiredAndNotTaken));
            RaisePropertyChanged(nameof(ValidationPhoto));
        }

        public override bool OnBackButtonPressed()
        {
            Dialogs.AlertAsync("You must re-enter the reading or clear it before you can proceed.", "Read Validation", "Ok");
            return true;
        }

        #endregion

        #region Command implementations

        private void SetReading(string reading)
        {
            Model.MeterValue = reading;
            RaisePropertyChanged(nameof(CurrentMeterSessionInfo));
        }

        /// <summary>
        /// Done: the reading keyed again is saved when it matches the pending read or is within
        /// the limits; otherwise it becomes the pending read and is asked for once more.
        /// </summary>
        public async Task ConfirmReading()
        {
            string reading = Model.MeterValue;
            if (string.IsNullOrEmpty(reading))
            {
                return;
            }

            Model.ReadCondition = ReadValidator.GetReadConditionType(CurrentMeter, Model, ReadCalculator.ConvertRead(reading));
            if (Model.HasFailedReadCondition && reading != PendingRead)
            {
                Model.CurrentValidationFailureCount += 1;
                PendingRead = reading;
                SetReading(string.Empty);
                RaisePropertyChanged(nameof(ValidationCondition));
                await Dialogs.AlertAsync("The readings do not match. Key the reading again.", "Read Validation Failure", "Ok");
                return;
            }

            Model.IsReEntry = true;
            Model.ReadCode = ReadCodeType.Keyed;
            Model.ReadDateTime = DateTimeOffset.Now;
            m_MeterSessionHelper.ApplyReadStatistics(Model);
            m_CurrentModelManager.UpdateMeterInformation(CurrentMeter, Model);

            m_NavigationService.GoBackTo(ViewConstants.RouteDetailView);
            await m_CurrentModelManager.CurrentRouteDetails.GoToNextPage(NextBy.MeterSession);
        }

        /// <summary>
        /// The reading is dropped and the reading screen shows the meter again.
        /// </summary>
        internal async Task ClearCurrentReading()
        {
            if (await m_CurrentModelManager.CurrentRouteDetails.ClearCurrentReading())
            {
                m_NavigationService.GoBackTo(ViewConstants.RouteDetailView);
            }
        }

        #endregion
    }
}
