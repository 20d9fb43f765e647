namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
    using System;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using GalaSoft.MvvmLight.Command;
    using GalaSoft.MvvmLight.Ioc;
    using GalaSoft.MvvmLight.Messaging;
    using Galrivan.Mobile.Common.Repository;
    using Galrivan.Mobile.Field.Common.CoreApplication.Auth;
    using Galrivan.Mobile.Field.Common.CoreApplication.Events;
    using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
    using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
    using Galrivan.Mobile.Field.Common.CoreApplication.Properties;
    using Galrivan.Mobile.Field.Common.CoreApplication.Services.Connectivity;
    using IdentityModel.OidcClient;
    using Xamarin.Forms;

    /// <summary>
    /// View model of LogonView, the first page: the user name, sign-on, refresh, settings and the
    /// version text.
    /// </summary>
    public class LogonViewModel : ViewModelBase
    {
        /// <summary>
        /// The repository that holds the users known on this device.
        /// </summary>
        private readonly IRepository m_Repository;

        /// <summary>
        /// Opens the database, which a new install first gets from the server.
        /// </summary>
        private readonly IServerCommunicationController m_ServerCommunicationController;

        /// <summary>
        /// Tells whether the sign-in service answers, so the log-on goes online.
        /// </summary>
        private readonly IIdentityConnectivityService m_IdentityConnectivityService;

        /// <summary>
        /// Signs the user on at the sign-in service (OIDC).
        /// </summary>
        private readonly IOAuthOIDCHelper m_OAuthOIDCHelper;

        private string m_UserName;
        private string m_ErrorMessage;

        #region Constructors

        [PreferredConstructor]
        public LogonViewModel(IMobileNavigationService navigationService,
                              ITelemetryManager telemetryManager,
                              IDialogs dialog,
                              IRepository repository,
                              IApplicationVersion appVersion,
                              IServerCommunicationController serverCommunicationController,
                              IIdentityConnectivityService identityConnectivityService,
                              IOAuthOIDCHelper oAuthOIDCHelper) : base(navigationService, telemetryManager, dialog)
        {
            m_Repository = repository;
            m_ServerCommunicationController = serverCommunicationController;
            m_IdentityConnectivityService = identityConnectivityService;
            m_OAuthOIDCHelper = oAuthOIDCHelper;
            AppVersion = appVersion;
            SignOnCommand = new RelayCommand(async () => await SignOnAsync());
            RefreshCommand = new RelayCommand(async () => await RefreshAsync());
            SettingsCommand = new RelayCommand(ShowSettings);
        }

        #endregion

        #region Properties

        /// <summary>
        /// The user name typed on the page.
        /// </summary>
        public string UserName
        {
            get => m_UserName;
            set => Set(ref m_UserName, value);
        }

        /// <summary>
        /// Why the last sign-on, refresh or settings step failed; empty when it did not.
        /// </summary>
        public string ErrorMessage
        {
            get => m_ErrorMessage;
            set => Set(ref m_ErrorMessage, value);
        }

        /// <summary>
        /// The app's version, shown at the foot of the page.
        /// </summary>
        public IApplicationVersion AppVersion { get; }

        public ICommand SignOnCommand { get; }

        public ICommand RefreshCommand { get; }

        public ImageSource RefreshIcon => ImageSourceHelper.FromFile("Refresh.png");

        public ICommand SettingsCommand { get; }

        public ImageSource SettingsIcon => ImageSourceHelper.FromFile("Settings.png");

        #endregion

        /// <summary>
        /// At start the database is opened; a new install gets it, with its users, from the server.
        /// </summary>
        public override async Task OnAppearing()
        {
            await base.OnAppearing();
            await InitializeDatabaseAsync();
        }

        #region Commands

        /// <summary>
        /// Signs the user on: at the sign-in service while it answers, else with the typed user
        /// name. An empty name and a user this device does not know are refused with their
        /// messages; a known user's log-on is announced to the log-on listeners.
        /// </summary>
        private async Task SignOnAsync()
        {
            ErrorMessage = string.Empty;
            if (string.IsNullOrWhiteSpace(UserName))
            {
                ErrorMessage = Resources.LogonView_UserNameRequired;
                return;
            }

            IsLoading = true;
            try
            {
                if (await m_IdentityConnectivityService.IsIdentityServiceReachable())
                {
                    await SignOnOnlineAsync();
                    return;
                }

                var userName = UserName.Trim();
                var user = await Task.Run(() => m_Repository.GetUser(userName));
                if (user == null)
                {
                    ErrorMessage = string.Format(Resources.LogonView_UnknownUser, userName);
                    return;
                }

                m_TelemetryManager.TrackEvent("Offline logon");
                Messenger.Default.Send<ILogonSuccessfulEvent>(new OfflineLogonSuccessfulEvent(user.UserName));
            }
            catch (Exception ex)
            {
                m_TelemetryManager.TrackManagedException(ex, true);
                ErrorMessage = ex.Message;
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// Signs the user on at the sign-in service; the identity's id must belong to a user of
        /// this device.
        /// </summary>
        private async Task SignOnOnlineAsync()
        {
            var client = await m_OAuthOIDCHelper.GetOidcClient();
            var loginResult = await client.LoginAsync(new LoginRequest());
            var id = await m_OAuthOIDCHelper.ValidateLogon(loginResult);
            var user = id == null ? null : await Task.Run(() => m_Repository.GetUserById(id));
            if (user == null)
            {
                ErrorMessage = loginResult.IsError ? loginResult.Error : string.Format(Resources.LogonView_UnknownUser, UserName.Trim());
                return;
            }

            m_TelemetryManager.TrackEvent("Online logon");
            Messenger.Default.Send<ILogonSuccessfulEvent>(new OnlineLogonSuccessfulEvent(id));
        }

        /// <summary>
        /// Reloads the data the page works from (the users among it); a device without a database
        /// gets it from the server first.
        /// </summary>
        private async Task RefreshAsync()
        {
            ErrorMessage = string.Empty;
            if (!await InitializeDatabaseAsync())
            {
                return;
            }
            try
            {
                RefreshData(m_Repository);
            }
            catch (Exception ex)
            {
                m_TelemetryManager.TrackManagedException(ex, true);
                ErrorMessage = ex.Message;
            }
        }

        /// <summary>
        /// Opens the database, fetching it from the server on a new install; false, with the reason
        /// shown, when there is none.
        /// </summary>
        private async Task<bool> InitializeDatabaseAsync()
        {
            IsLoading = true;
            try
            {
                if (await m_ServerCommunicationController.InitializeDatabase(true))
                {
                    return true;
                }
                ErrorMessage = Resources.LogonView_NewInstallFailed;
            }
            catch (Exception ex)
            {
                m_TelemetryManager.TrackManagedException(ex, true);
                ErrorMessage = Resources.LogonView_NewInstallFailed + " " + ex.Message;
            }
            finally
            {
                IsLoading = false;
            }
            return false;
        }

        /// <summary>
        /// Opens the settings page.
        /// </summary>
        private void ShowSettings()
        {
            ErrorMessage = string.Empty;
            try
            {
                m_NavigationService.NavigateTo(ViewConstants.SettingsView);
            }
            catch (Exception ex)
            {
                m_TelemetryManager.TrackManagedException(ex, true);
                ErrorMessage = ex.Message;
            }
        }

        #endregion
    }
}
