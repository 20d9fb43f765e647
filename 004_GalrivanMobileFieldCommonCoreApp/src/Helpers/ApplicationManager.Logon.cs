using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using Galrivan.Mobile.Field.Common.CoreApplication.Events;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    public partial class ApplicationManager
    {
        /// <summary>
        /// On each log-on the user becomes the settings' user, the data collector role and profile
        /// managers load the user's role and profile from the database (a restarted app has them
        /// before any sync) and the user's preferences are read.
        /// </summary>
        partial void RegisterLogon()
        {
            Messenger.Default.Register<ILogonSuccessfulEvent>(this, OnLogonSuccessful);
        }

        private void OnLogonSuccessful(ILogonSuccessfulEvent logon)
        {
            var repository = SimpleIoc.Default.GetInstance<IRepository>();
            var userName = logon.GetCurrentUsername(repository);
            SimpleIoc.Default.GetInstance<IAppSettings>().UserName = userName;
            DataCollectorRoleManager.Default.Initialize();
            DataCollectorProfileManager.Default.Initialize();
            CurrentUserPreferences.Default.Initialize(repository, userName);
        }
    }
}
