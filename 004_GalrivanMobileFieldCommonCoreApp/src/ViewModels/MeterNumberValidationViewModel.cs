/*
 * Asks the user to key in the last N characters of the current meter's number and checks them
 * against the meter held by the current session before the read can be re-entered. N is read once
 * from a handheld parameter (default 4) and drives the mask text, the all-X bypass string, the
 * prompt and the trimming of over-long entries. VerifyMeterNumberEntry sets session flags and
 * navigates to "ReadValidationReEntryView" on a match. A completion flag blocks repeat
 * verification until OnAppearing clears it. The back button is refused, and the clear command goes
 * back once the route reports the reading cleared.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using GalaSoft.MvvmLight.Ioc;
using Xamarin.Forms;
using Galrivan.Mobile.Field.Common.CoreApplication.AppControllers;
using Galrivan.Mobile.Field.Common.CoreApplication.Events;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Interfaces;
using GalaSoft.MvvmLight.Messaging;

namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
    public class MeterNumberValidationViewModel : ViewModelBase<Meter>
    {
        #region Private Members

        private readonly ICurrentModelManager m_CurrentModelManager;

        /// <summary>
        /// Number of trailing meter-number characters the user must match; set in the constructor
        /// and not changed afterwards.
        /// </summary>
        private int m_MeterNumLength;

        private IRepository m_Repo;

        private string m_MeterNumberEntry;

        /// <summary>
        /// Starts null; Initialize appends one asterisk per checked digit, so for a length of 4 it
        /// becomes "****".
        /// </summary>
        private string m_FillerText;

        /// <summary>
        /// Set once a check passes or the all-X bypass is used; while true, VerifyMeterNumberEntry
        /// does nothing and returns false. OnAppearing resets it.
        /// </summary>
        private bool validationCompleted;

        private bool m_IsCurrentItemChanging;

        #endregion

        #region Commands

        public ICommand ClearCurrentReadingCommand { get; set; }

        #endregion

        #region Public Properties
        public ICurrentModelManager CurrentModelManager
        {
            get { return m_CurrentModelManager; }
        }

        public string MeterNumberEntry
        {
            get
            {
                return m_MeterNumberEntry;
            }
            set
            {
                // Raises PropertyChanged on every assignment, even with an unchanged value, which
                // is what triggers the trimming handler below.
                m_MeterNumberEntry = value;
                RaisePropertyChanged(nameof(MeterNumberEntry));
            }
        }

        public string FillerText
        {
            get { return m_FillerText; }
        }

        private string m_Title = "Verify Location";

        #endregion

        #region Constructor / Destructor

        /// <summary>
        /// Constructor for the view.
        /// </summary>
        /// <param name="navigationService">INavigationService instance.</param>
        /// 
        [PreferredConstructor]
        public MeterNumberValidationViewModel(IMobileNavigationService navigationService,
                                    IRepository repository,
                                    ICurrentModelManager currentModelManager,
                                    ITelemetryManager telemetryManager,
                                    IDialogs dialogs)
            : base(navigationService, telemetryManager, dialogs, currentModelManager.CurrentMeterSessionInfo.Meter)
        {
            ClearCurrentReadingCommand = new Command(async m => await this.ClearCurrentReading());
            IsCurrentItemChanging = false;
            m_CurrentModelManager = currentModelManager;
            m_Repo = repository;
            // Falls back to 4 digits when the parameter is not configured.
            m_MeterNumLength = m_Repo.DataCollectorCache.GetHandheldParameterValue<int>(DataCollectorParameterNames.AuditOptions_NumberOfMeterDigitsCheckedOnVerify, 4);
            Initialize();
        }

        private void Initialize()
        {
            for (int i = 0; i < m_MeterNumLength; i++)
            {
                m_FillerText = m_FillerText + @"*";
            }
            // Subscribed only after the mask is built; the handler reads m_MeterNumLength, which
            // the constructor sets before calling Initialize.
            PropertyChanged += MeterNumberValidationViewModel_PropertyChanged;
        }


        private void MeterNumberValidationViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (String.Compare(e.PropertyName, nameof(MeterNumberEntry), StringComparison.OrdinalIgnoreCase) == 0)
            {
                // Keeps only the last N characters: with N = 4 and "12345" typed, Substring(1, 4)
                // yields "2345". The assignment raises PropertyChanged again, but the new length
                // equals N, so the handler does not trim a second time.
                if (MeterNumberEntry != null && MeterNumberEntry.Length > m_MeterNumLength)
                {
                    NotificationHelper.Stop();
                    MeterNumberEntry = MeterNumberEntry.Substring(MeterNumberEntry.Length - m_MeterNumLength, m_MeterNumLength);
                }
            }
        }
        #endregion

        #region ViewModelBase Overrides

        /// <summary>
        /// Code that is run when the view will be shown to the user again.
        /// </summary>
        public async override Task OnAppearing()
        {
            // Hides the back button before the base appearing logic runs.
            MessengerInstance.Send<HideBackButtonEvent>(new HideBackButtonEvent(true));

            await base.OnAppearing();
            // Refreshes first, then flags the read as dirty and clears both the completion flag
            // and the entry, so every visit starts with an empty, unverified entry.
            Refresh();
            ReadModifiedUpdateMessage(true);
            validationCompleted = false;
            MeterNumberEntry = string.Empty;
        }

        public override bool OnBackButtonPressed()
        {
            // The alert is not awaited; returning true consumes the back press, so the page stays
            // until verification or clearing navigates away.
            Dialogs.AlertAsync("You must verify meter number or clear the reading before you can proceed.", "Verify Location", "Ok");
            return true; //do nothing until scanning is cleared or resolved
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Method to establish if the read has been dirtied and is already verified in home view.
        /// Even if setting is false, the read is already verified, so we don't want to re-verify.
        /// </summary>
        /// <param name="backArrowSetting">bool determining back arrow on home view</param>
        private void ReadModifiedUpdateMessage(bool backArrowSetting)
        {
            // Broadcasts on the default messenger rather than MessengerInstance; OnAppearing
            // always passes true.
            Messenger.Default.Send<ReadValueChangedEvent>(new ReadValueChangedEvent { IsReadDirty = backArrowSetting });
        }

        /// <summary>
        /// Builds a string of N capital X characters, e.g. "XXXX" for 4, used as the bypass entry.
        /// </summary>
        private string GetXValues()
        {
            string XString = string.Empty;
            for (int i = 0; i < m_MeterNumLength; i++)
            {
                XString += @"X";
            }
            return XString;
        }

        public async Task<bool> VerifyMeterNumberEntry()
        {
            bool success = false;
            // Guards against a second verification, for example a repeated submit after navigation
            // has already started.
            if (!validationCompleted)
            {
                if (string.IsNullOrEmpty(MeterNumberEntry))
                {
                    await Dialogs.AlertAsync("Must enter all digits or clear read entry.", "Invalid Data", "Ok");
                    Refresh();
                }

                else
                {
                    // The bypass parameter defaults to true when unset. With it on, an all-X entry
                    // skips the meter-number comparison entirely.
                    if (m_Repo.DataCollectorCache.GetHandheldParameterValue<bool>(DataCollectorParameterNames.AuditOptions_AllowXMeterNumberOnVerify, true))
                    {

                        // Comparison ignores case, so "xxxx" also matches. This path returns
                        // before Refresh and additionally records that the special characters were
                        // used.
                        if (MeterNumberEntry.Equals(GetXValues(), StringComparison.OrdinalIgnoreCase))
                        {
                            CurrentModelManager.CurrentMeterSessionInfo.MeterSession.IsReEntry = true;
                            CurrentModelManager.CurrentMeterSessionInfo.MeterSession.UsedSpecCharOnMtrNumVerify = true;
                            validationCompleted = true;
                            m_NavigationService.NavigateTo("ReadValidationReEntryView");
                            return true;
                        }
                        else if (MeterNumberEntry.Length < m_MeterNumLength)
                        {
                            await Dialogs.AlertAsync("Must enter all digits or clear read entry.", "Invalid Data", "Ok");
                        }
                        else
                        {
                            // Suffix match ignoring case: meter "A0012345" with entry "2345"
                            // passes, while "2344" fails.
                            if (Model.MeterNumber.EndsWith(MeterNumberEntry, StringComparison.OrdinalIgnoreCase))
                            {
                                CurrentModelManager.CurrentMeterSessionInfo.MeterSession.IsReEntry = true;
                                validationCompleted = true;
                                m_NavigationService.NavigateTo("ReadValidationReEntryView");
                                success = true;
                            }
                            else
                            {
                                await Dialogs.AlertAsync(Environment.NewLine + "Location Verification Failed" +
                                                                       Environment.NewLine + Environment.NewLine + "Meter Number Mismatch" +
                                                                       Environment.NewLine + Environment.NewLine + "Check Location", "Verification Failure", "Ok");
                                // Clears the backing field without notification; the Refresh after
                                // this block raises MeterNumberEntry so the view shows the cleared
                                // entry.
                                m_MeterNumberEntry = string.Empty;
                            }
                        }
                        Refresh();
                    }
                    else
                    {
                        // Same checks as above without the bypass, so an all-X entry is compared
                        // against the meter number like any other input.
                        if (MeterNumberEntry.Length < m_MeterNumLength)
                        {
                            await Dialogs.AlertAsync("Must enter all digits or clear read entry.", "Invalid Data", "Ok");
                        }
                        else
                        {
                            if (Model.MeterNumber.EndsWith(MeterNumberEntry, StringComparison.OrdinalIgnoreCase))
                            {
                                CurrentModelManager.CurrentMeterSessionInfo.MeterSession.IsReEntry = true;
                                validationCompleted = true;
                                m_NavigationService.NavigateTo("ReadValidationReEntryView");
                                success = true;
                            }
                            else
                            {
                                await Dialogs.AlertAsync(Environment.NewLine + "Location Verification Failed" +
                                                                       Environment.NewLine + Environment.NewLine + "Meter Number Mismatch" +
                                                                       Environment.NewLine + Environment.NewLine + "Check Location", "Verification Failure", "Ok");
                                m_MeterNumberEntry = string.Empty;
                            }
                        }
                        Refresh();
                    }
                }
            }
            // True only for a genuine suffix match; the bypass path returns true on its own, and
            // every failure or repeat call returns false.
            return success;
        }

        /// <summary>
        /// Re-raises both bound properties so the view rereads the entry and the mask.
        /// </summary>
        public void Refresh()
        {
            RaisePropertyChanged(nameof(MeterNumberEntry));
            RaisePropertyChanged(nameof(FillerText));
        }

        public Customer CurrentCustomer
        {
            get { return m_CurrentModelManager.CurrentMeterSessionInfo.Customer; }
        }

        public Meter CurrentMeter
        {
            get { return m_CurrentModelManager.CurrentMeterSessionInfo.Meter; }
        }

        public MeterSession CurrentMeterSession
        {
            get { return m_CurrentModelManager.CurrentMeterSessionInfo.MeterSession; }
        }

        public string ValidationCondition
        {
            get { return ReadValidator.ValidationString(CurrentMeterSession); }
        }

        public string MeterNumberEntryPrompt
        {
            // Reflects the configured length, e.g. "last 4 digits" with the default.
            get { return $"Please enter the last {m_MeterNumLength} digits of the meter number"; }
        }

        #endregion

        #region Command implementations

        internal async Task ClearCurrentReading()
        {
            // Navigates back only when the route reports the reading was cleared; otherwise the
            // user stays on this page.
            if (await m_CurrentModelManager.CurrentRouteDetails.ClearCurrentReading())
            {
                m_NavigationService.GoBack();
            }
        }

        public string Title
        {
            get { return m_Title; }
            set { Set(ref m_Title, value); }
        }

        public bool IsCurrentItemChanging
        {
            get { return m_IsCurrentItemChanging; }
            set { Set(ref m_IsCurrentItemChanging, value); }
        }

        #endregion
    }
}
