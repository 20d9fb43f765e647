using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Comms.Messages;
using Galrivan.Mobile.Field.Common.Core.Logging;
using Galrivan.Mobile.Field.Common.CoreApplication.Events;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using System.Linq;
using System.Threading.Tasks;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    /// <summary>
    /// Starts and cancels the radio for the pages: checks that a radio is set up, then the broken
    /// radio mode, the active routes' radio reads and the sessions' frequencies (each may be
    /// overridden by the user), then starts the radio manager in the mode, telling the user when
    /// the licence keeps the sessions' advanced AMR requests from going out with the reads.
    /// </summary>
    public class RadioHelper : IRadioHelper
    {
        private readonly IRadioManager m_RadioManager;
        private readonly IAppSettings m_AppSettings;
        private readonly IDialogs m_Dialogs;
        private readonly ICurrentModelManager m_CurrentModelManager;
        private readonly ILicenseCheck m_LicenseCheck;

        public RadioHelper(IRadioManager radioManager, IAppSettings appSettings, IDialogs dialogs,
            ICurrentModelManager currentModelManager, ILicenseCheck licenseCheck)
        {
            m_RadioManager = radioManager;
            m_AppSettings = appSettings;
            m_Dialogs = dialogs;
            m_CurrentModelManager = currentModelManager;
            m_LicenseCheck = licenseCheck;
        }

        public async Task<bool> IsRadioConfigured()
        {
            if (string.IsNullOrEmpty(m_AppSettings.ChoiceConnectRadioName) || string.IsNullOrEmpty(m_AppSettings.ChoiceConnectRadioPort))
            {
                await m_Dialogs.AlertAsync("No radio is selected. Select the radio in the settings.", "Radio");
                return false;
            }
            return true;
        }

        public async Task<bool> BrokenRadioModeCheckWithOverride()
        {
            if (!m_AppSettings.BrokenRadioModeEnabled)
            {
                return true;
            }
            if (await m_Dialogs.ConfirmAsync("Broken radio mode is on. Turn it off and read by radio?", "Radio", "Yes", "No"))
            {
                m_AppSettings.BrokenRadioModeEnabled = false;
                return true;
            }
            return false;
        }

        public async Task<bool> ValidFrequencyCheckWithOverride(RadioCommandMode mode)
        {
            double? frequency = m_RadioManager.IsInvalidFrequency(mode);
            if (!frequency.HasValue)
            {
                return true;
            }
            return await m_Dialogs.ConfirmAsync(string.Format("The frequency {0} is not one the radio can use. Read anyway?", frequency.Value), "Radio", "Yes", "No");
        }

        public async Task<bool> ActiveRoutesWithRFReadsCheckWithOverride()
        {
            if (m_CurrentModelManager.AtLeastOneActiveRouteHasRFReads)
            {
                return true;
            }
            return await m_Dialogs.ConfirmAsync("No active route has meters read by radio. Read anyway?", "Radio", "Yes", "No");
        }

        /// <summary>
        /// The pages' drive-by toolbar item: the same tap stops the radio when it reads in the mode;
        /// otherwise the active routes' radio meters go to the radio manager's endpoint list and the
        /// radio starts in the mode. While it reads continuously the display is held on.
        /// </summary>
        public async Task<bool> ExecuteAsync(RadioCommandMode requestedMode)
        {
            if (m_RadioManager.IsInRunningState && m_RadioManager.Mode == requestedMode)
            {
                if (m_RadioManager.IsInReadContinuousMode)
                {
                    SimpleIoc.Default.GetInstance<IReadContinuousModeAppManager>().DisableAppSleepingManager_ShutDownRadio();
                }
                CancelRadio();
                return false;
            }
            foreach (var msi in m_CurrentModelManager.AllMeterSessionInfoProxyList
                .Where(item => item.ReadMethod == ReadMethod.WalkBy || item.ReadMethod == ReadMethod.DriveBy).ToList())
            {
                m_RadioManager.ProcessMSIFromBuffer(msi, requestedMode);
            }
            bool started = await StartRadio(requestedMode);
            if (started && requestedMode == RadioCommandMode.Continuous)
            {
                SimpleIoc.Default.GetInstance<IReadContinuousModeAppManager>().EnableAppSleepingManager();
            }
            return started;
        }

        /// <summary>
        /// The pages' drive-by toolbar command (ExecuteAsync in continuous mode). Kept alive: MvvmLight
        /// holds a command's target only weakly, and nothing else holds this closure.
        /// </summary>
        public static RelayCommand DriveByCommand(IRadioHelper radioHelper)
        {
            return new RelayCommand(async () => await radioHelper.ExecuteAsync(RadioCommandMode.Continuous), keepTargetAlive: true);
        }

        public async Task<bool> StartRadio(RadioCommandMode mode, bool checkBrokenRadioMode = true,
            bool checkActiveRoutesWithRF = true, bool checkValidFrequency = true)
        {
            if (!await IsRadioConfigured())
            {
                return false;
            }
            if (checkBrokenRadioMode && !await BrokenRadioModeCheckWithOverride())
            {
                return false;
            }
            if (checkActiveRoutesWithRF && !await ActiveRoutesWithRFReadsCheckWithOverride())
            {
                return false;
            }
            if (checkValidFrequency && !await ValidFrequencyCheckWithOverride(mode))
            {
                return false;
            }
            bool started = await m_RadioManager.ExecuteAsync(mode);
            if (!started && mode == RadioCommandMode.Continuous && !m_LicenseCheck.DriveByCheck)
            {
                // The radio manager refuses drive-by reading without its licence: the user is told.
                await m_Dialogs.AlertAsync("Drive-by is not licensed", "Radio");
            }
            if (!started)
            {
                Logger.Default?.Warn(string.Format("RadioHelper: the radio did not start in {0}", mode));
            }
            else if (!m_LicenseCheck.ActiveReadCheck
                && m_RadioManager.EndpointList.Values.SelectMany(sessions => sessions).Any(msi => msi.MeterSession.HasOutstandingRequiredAdvancedAMRs))
            {
                // Two-way (advanced AMR) requests need the drive-by plus licence.
                Logger.Default?.Warn("RadioHelper: advanced AMR requests are not licensed");
                await m_Dialogs.AlertAsync(string.Format("Advanced AMR requests are not sent: they need the {0} licence.",
                    EnumHelper.GetEnumDescription<LicenseType>(LicenseType.DriveByPlus)), "Radio");
            }
            return started;
        }

        public void CancelRadio()
        {
            m_RadioManager.RequestCancelAsync();
        }

        /// <summary>
        /// After a cancel: the read is cancelled if it still runs, then the radio state is set
        /// stopped.
        /// </summary>
        public async Task FinishCancelRadioAsync(CancelReadAnyEvent e)
        {
            if (m_RadioManager.IsInRunningState)
            {
                await m_RadioManager.RequestCancelAsync();
            }
            m_RadioManager.RadioStateStop();
        }
    }
}
