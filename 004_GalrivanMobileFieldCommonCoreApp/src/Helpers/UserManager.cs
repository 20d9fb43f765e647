using System;
using System.Security.Authentication;
using System.Threading.Tasks;
using Galrivan.Mobile.Field.Common.CoreApplication.Services.Connectivity;
using Xamarin.Forms;
using IdentityModel.OidcClient;
using IdentityModel.OidcClient.Browser;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Common.Data;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    /// <summary>
    /// Holds the signed-in user; being signed in only means CurrentUser is set.
    /// </summary>
    public class UserManager : IUserManager
    {
        private readonly IIdentityConnectivityService m_ConnectivityService;
        private readonly IMobileNavigationService m_NavigationService;
        public event Action UserSignOffEvent;

        public UserManager(IIdentityConnectivityService connectivityService, IMobileNavigationService navigationService)
        {
            m_ConnectivityService = connectivityService;
            m_NavigationService = navigationService;
        }

        #region IUserManager members

        public User CurrentUser { get; set; }

        //Determines if the user is currently logged into identity, this should only be checked if we have no network connectivity
        //The primary path to log in should always be after a successfull login to a serviced mobile station instance
        //as this data instance has a pending collect unit request with the currently logged in user user information
        public bool IsLoggedIn
        {
            get
            {
                return CurrentUser != null;
            }
        }


        /// <summary>
        /// The user is cleared and sign-off listeners are told before the application-wide log-out
        /// runs, so handlers already see IsLoggedIn as false. The cast assumes the current
        /// application is a FieldApplication.
        /// </summary>
        public async Task LogOut()
        {
            CurrentUser = null;
            UserSignOffEvent?.Invoke();
            await ((FieldApplication)Application.Current).LogOutAsync();

        }
        #endregion
    }
}
