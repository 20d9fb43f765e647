using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Field.Common.CoreApplication;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Galrivan.Mobile.Field.Common.CoreApplication.Views;
using Galrivan.Mobile.Field.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace Galrivan.Tests
{
    /// <summary>
    /// The field app started again on a phone that an earlier run installed and synchronised with
    /// the head-end stand-in (and whose routes it opened, so their messages were shown): launched
    /// from MainActivity, the user logs on offline, with no sync in this run.
    /// </summary>
    [Collection("PhoneDataFolder")]
    public class RestartedAppTests : IAsyncLifetime
    {
        private static readonly PropertyInfo FormsInitialized =
            typeof(MainActivity).BaseType.Assembly.GetType("Xamarin.Forms.Forms").GetProperty("IsInitialized");

        private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "galrivan-restart-" + Guid.NewGuid().ToString("N"));
        private SyncedPhone m_Phone;

        public async Task InitializeAsync()
        {
            Environment.SetEnvironmentVariable("ANDROID_DATA_ROOT", Path.Combine(m_Dir, "phone"));
            AndroidStandIn.Phone.Install(typeof(MainActivity).Assembly);
            Device.PlatformServices = DispatchProxy.Create<Xamarin.Forms.Internals.IPlatformServices, CoreTests.AndroidPlatformProxy>();
            var settings = new AppSettings(new AndroidSecureSettings());
            m_Phone = await SyncedPhone.StartAsync(m_Dir, settings, phone =>
            {
                SimpleIoc.Default.Reset();
                SimpleIoc.Default.Register<IRepository>(() => phone.Repository);
                SimpleIoc.Default.Register<IAppSettings>(() => settings);
            }, new AndroidSettings());
            foreach (var route in m_Phone.Repository.GetRoutes())
            {
                route.RouteMessageShownTimestamp = DateTime.Now;
                m_Phone.Repository.UpdateRoute(route);
            }
            m_Phone.Database.Close();
            // The earlier run's role and profile managers ended with its process.
            typeof(DataCollectorRoleManager).GetField("m_DataCollectorRoleManager", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            typeof(DataCollectorProfileManager).GetField("m_DataCollectorProfileManager", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        public async Task DisposeAsync()
        {
            AndroidStandIn.Phone.CurrentActivity?.Finish();
            AndroidStandIn.MainLoop.RunPending();
            Messenger.Reset();
            FormsInitialized.SetValue(null, false);
            await m_Phone.DisposeAsync();
        }

        // Job: after the restart the log-on loads the user's role and profile from the database
        // (tlee: Supervisor, who may open the configuration menu and has no connect beep, unlike
        // the default role and profile), so they are checked with no sync first.
        [Fact]
        public void TheLogOnLoadsTheUsersRoleAndProfile()
        {
            LogOn("tlee");

            Assert.Equal(RoleAuthorizationType.Enabled, DataCollectorRoleManager.Default.GetCurrentUserRolePermissionByName(RoleOperationType.ConfigurationMenuAccess));
            Assert.False(DataCollectorProfileManager.Default.GetProfilePropertyValue(ProfilePropertyNames.ConDisconBeep, true));
        }

        // Job: a route opened leaves its first meter current, so the meter list's Surveys finds the
        // meter's surveys (none here) and says so.
        [Fact]
        public void AnOpenedRouteHasACurrentMeterForItsSurveys()
        {
            var main = LogOn("jsmith");
            var routes = (RouteListView)((NavigationPage)main.Detail).CurrentPage;
            RunUntil(() => routes.ViewModel.Routes.Count > 0);

            routes.ViewModel.RouteTappedCommand.Execute(routes.ViewModel.Routes.Single(route => route.DisplayId == "R300"));
            RunUntil(() => ((NavigationPage)main.Detail).CurrentPage is RouteDetailListView page && page.BindingContext is RouteDetailListViewModel model && model.CurrentModelManager.RouteDetailLoaded);
            var meterList = (RouteDetailListViewModel)((NavigationPage)main.Detail).CurrentPage.BindingContext;
            RunUntil(() => meterList.CurrentModelManager.CurrentMeterSessionInfo != null);

            Assert.Equal("M-301", meterList.CurrentModelManager.CurrentMeterSessionInfo?.MeterNumber);
            meterList.ShowRouteSurveyCommand.Execute(null);
            RunUntil(() => FormsAppCompatActivity.Dialogs.Any());
            Assert.Equal("No surveys available to display for the selected routes.", FormsAppCompatActivity.Dialogs.Single().Message);
            FormsAppCompatActivity.Dialogs.Single().Answer("Ok");
        }

        /// <summary>
        /// Launches the app and logs on, on the test's thread, which then drives the phone's main
        /// loop: the app takes the thread it starts on for its main thread, and the set-up may run
        /// on another (from there the meter list's reloads were only queued, so an opened route's
        /// list was still empty when it chose the current meter).
        /// </summary>
        private static MainView LogOn(string userName)
        {
            Messenger.Reset();
            FormsInitialized.SetValue(null, false);
            AndroidStandIn.MainLoop.Attach();
            AndroidStandIn.Phone.Launch(typeof(MainActivity).Assembly);
            RunUntil(() => AndroidStandIn.Phone.CurrentActivity is MainActivity && Application.Current?.MainPage is NavigationPage);
            var logon = FieldApplication.Locator.GetViewModel<LogonViewModel>();
            logon.UserName = userName;
            logon.SignOnCommand.Execute(null);
            RunUntil(() => Application.Current.MainPage is MainView);
            return Assert.IsType<MainView>(Application.Current.MainPage);
        }

        private static void RunUntil(Func<bool> done)
        {
            for (int i = 0; i < 200 && !done(); i++)
            {
                AndroidStandIn.MainLoop.RunFor(50);
            }
        }
    }
}
