using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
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
using Galrivan.Mobile.Field.Common.CoreApplication.Properties;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
    /// <summary>
    /// View model of SkipCodesView: the current meter session is skipped with the skip code typed
    /// or checked, then the reading screen moves on to the next meter session (or first asks for
    /// trouble codes when the skip code prompts for them).
    /// </summary>
    public class SkipCodesViewModel : SkipViewModelBase<MeterSession>
    {
        private readonly IRepository m_Repository;
        private readonly ICurrentModelManager m_CurrentModelManager;
        private readonly IMeterSessionHelper m_MeterSessionHelper;

        [PreferredConstructor]
        public SkipCodesViewModel(IMobileNavigationService navigationService, IRepository repository,
                                  ICurrentModelManager currentModelManager, IMeterSessionHelper meterSessionHelper,
                                  ITelemetryManager telemetryManager, IDialogs dialogs, IRadioHelper radioHelper)
            : base(navigationService, telemetryManager, dialogs, currentModelManager.CurrentMeterSessionInfo.MeterSession, radioHelper)
        {
            m_Repository = repository;
            m_CurrentModelManager = currentModelManager;
            m_MeterSessionHelper = meterSessionHelper;

            // The toolbar's Save is enabled by its command (Xamarin.Forms 5), while a code is chosen.
            SaveCommand = new RelayCommand(async () => await SaveAsync(), () => IsSkipCodeSelected);
            PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(IsSkipCodeSelected))
                {
                    SaveCommand.RaiseCanExecuteChanged();
                }
            };
            CancelCommand = new RelayCommand(() => m_NavigationService.GoBack());
            AddCodes();
        }

        public RelayCommand SaveCommand { get; }

        public RelayCommand CancelCommand { get; }

        public ImageSource SaveIcon => ImageSourceHelper.FromFile("Save.png");

        public ImageSource CancelIcon => ImageSourceHelper.FromFile("Cancel.png");

        public string SaveIconTitle => Resources.Save;

        public string CancelIconTitle => Resources.Cancel;

        public string Title => "Skip Codes";

        private void AddCodes()
        {
            IsCurrentItemChanging = true;
            foreach (var skipCode in m_Repository.CodesCache.SkipCodes)
            {
                var code = new SkipCode(skipCode, false);
                code.TextColor = FieldApplication.AppTheme == Theme.Dark ? Color.White : Color.Black;
                code.PropertyChanged += SkipCode_PropertyChanged;
                SkipCodes.Add(code);
            }
            Codes = SkipCodes.ToList<INestedCodes>();
            IsCurrentItemChanging = false;
        }

        /// <summary>
        /// One code at a time: checking a code unchecks the others and puts it in the entry;
        /// unchecking it clears the entry.
        /// </summary>
        internal void SkipCode_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(SkipCode.Checked) || IsCurrentItemChanging)
            {
                return;
            }

            try
            {
                IsCurrentItemChanging = true;
                var skipCode = (SkipCode)sender;
                if (skipCode.Checked)
                {
                    foreach (var other in SkipCodes.Where(x => x.Checked && x != skipCode))
                    {
                        other.Checked = false;
                    }
                    EnteredCode = skipCode.Code;
                }
                else
                {
                    EnteredCode = string.Empty;
                }
            }
            finally
            {
                IsCurrentItemChanging = false;
            }
            RaisePropertyChanged(nameof(IsSkipCodeSelected));
        }

        /// <summary>
        /// Skips the current meter session with the chosen code and stores it.
        /// </summary>
        public async Task SaveAsync()
        {
            var skipCode = CurrentCode;
            if (skipCode == null)
            {
                await Dialogs.AlertAsync("Skip code " + EnteredCode + " is not a valid skip code.", Resources.Error, "Ok");
                return;
            }

            m_MeterSessionHelper.ForceSkipReading(skipCode.Code, Model);
            // The meter lists and the route counts take the skip.
            m_CurrentModelManager.UpdateMeterInformation(m_CurrentModelManager.CurrentMeterSessionInfo.Meter, Model);

            m_NavigationService.GoBack();
            if ((PromptForTroubleCodes)skipCode.PromptForTroubleCode != PromptForTroubleCodes.None)
            {
                // The trouble codes page stores them and then moves on to the next meter session.
                m_NavigationService.NavigateTo(ViewConstants.EditTroubleCodesView, CodesApplyMethod.PerReading);
            }
            else
            {
                await m_CurrentModelManager.CurrentRouteDetails.GoToNextPage(NextBy.MeterSession);
            }
        }

        /// <summary>
        /// Enter saves the chosen code, Escape cancels.
        /// </summary>
        public async Task KeyboardShortCutHandlerAsync(KeyPressEvent e)
        {
            if (e.Handled)
            {
                return;
            }

            if (e.Key == Key.Enter && IsSkipCodeSelected)
            {
                e.Handled = true;
                await SaveAsync();
            }
            else if (e.Key == Key.Escape)
            {
                e.Handled = true;
                m_NavigationService.GoBack();
            }
        }

        public override Task OnAppearing()
        {
            MessengerInstance.Register<KeyPressEvent>(this, async e => await KeyboardShortCutHandlerAsync(e));
            return base.OnAppearing();
        }

        public override async Task OnDisappearing()
        {
            MessengerInstance.Unregister<KeyPressEvent>(this);
            await base.OnDisappearing();
        }
    }
}
