using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Ioc;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Field.Common.Core.Logging;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.PerformanceTiming;
using Galrivan.Mobile.Field.Common.CoreApplication.ServerCommunications;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Galrivan.Mobile.Field.Droid;
using Xunit;
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Galrivan.Mobile.Common.Interfaces;

namespace Galrivan.Tests
{
    /// <summary>
    /// Meter information (MeterInfoViewModel) and the new service / spot read wizard
    /// (NewServiceSpotReadViewModel) through their view models, on route R100 loaded from the
    /// head-end stand-in (started here on a free 127.0.0.1 port) into the app's SQLite database.
    /// Navigation, dialogs and sounds are recorders.
    /// </summary>
    [Collection("PhoneDataFolder")]
    public class WizardTests : IAsyncLifetime
    {
        private const string RouteId = "route-r100";
        private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "galrivan-wizard-" + Guid.NewGuid().ToString("N"));
        private readonly List<string> m_Calls = new List<string>();
        private SyncedPhone m_Phone;
        private SqliteDatabaseManager m_Database;
        private DataRepository m_Repository;
        private ServerCommunicationController m_Controller;
        private CurrentModelManager m_Manager;
        private IMobileNavigationService m_Navigation;
        private IDialogs m_Dialogs;

        public async Task InitializeAsync()
        {
            var settings = new AppSettings(new MemorySecureSettings());
            Xamarin.Forms.Device.PlatformServices = DispatchProxy.Create<Xamarin.Forms.Internals.IPlatformServices, PlatformProxy>();
            m_Phone = await SyncedPhone.StartAsync(m_Dir, settings, phone =>
            {
                var repository = m_Repository = phone.Repository;
                SimpleIoc.Default.Reset();
                SimpleIoc.Default.Register<IRepository>(() => repository);
                SimpleIoc.Default.Register<IAppSettings>(() => settings);
                SimpleIoc.Default.Register(() => DispatchProxy.Create<ISurveyHelper, CoreTests.DefaultsProxy>());
                var dialogs = m_Dialogs = EditPagesTests.Recorder.Create<IDialogs>(m_Calls);
                SimpleIoc.Default.Register(() => dialogs);
            });
            m_Database = m_Phone.Database;
            m_Controller = m_Phone.Controller;

            m_Navigation = EditPagesTests.Recorder.Create<IMobileNavigationService>(m_Calls);
            NotificationHelper.Initialize(EditPagesTests.Recorder.Create<IVibrate>(m_Calls), EditPagesTests.Recorder.Create<INotificationAudio>(m_Calls));
            m_Manager = new CurrentModelManager(m_Repository, settings);
            m_Manager.ActiveRoutes.Add(m_Repository.GetRoutes().Single(route => route.Id == RouteId));
            await m_Manager.LoadAllItems();
            DataCollectorRoleManager.Default.Initialize();
        }

        public async Task DisposeAsync()
        {
            await m_Phone.DisposeAsync();
        }

        // Job: Meter Information shows the current meter; in edit mode its message, sequence number
        // and dials are changed, and Save stores the meter and its session.
        [Fact]
        public async Task MeterInformationIsShownAndAnEditIsSaved()
        {
            var info = await OpenMeterInfo("route-r100-m1");
            Assert.Equal(m_Repository.GetMeter("route-r100-m1").MeterNumber, info.Model.MeterNumber);
            Assert.False(info.CanEditMeterInfo);

            info.EditCommand.Execute(null);
            info.MeterMessage = "Dog in yard";
            info.UtilitySequenceNumber = "1234";
            info.NumberDials = "6";
            info.EditCommand.Execute(null);

            var meter = m_Database.GetWhere<Meter>(item => item.Id == "route-r100-m1").Single();
            Assert.Equal(("Dog in yard", 1234, true), (meter.Message, meter.UtilitySequenceNumber, meter.UtilitySequenceNumberChanged));
            Assert.Equal(6, m_Database.GetWhere<MeterSession>(item => item.MeterId == "route-r100-m1").Single().NumberDials);
        }

        // Rule: what the view's TextChanged handlers let into the sequence number (digits, at most
        // the configured count), dials (1 to 10) and decimals (0 to the dials).
        [Theory]
        [InlineData("seq", "12345", true)]
        [InlineData("seq", "123456", false)]
        [InlineData("seq", "12a", false)]
        [InlineData("seq", "", true)]
        [InlineData("dials", "10", true)]
        [InlineData("dials", "0", false)]
        [InlineData("dials", "11", false)]
        [InlineData("dials", "4.", false)]
        [InlineData("decimals", "0", true)]
        [InlineData("decimals", "5", true)]
        [InlineData("decimals", "6", false)]
        public async Task MeterInformationEntriesAreChecked(string field, string text, bool valid)
        {
            m_Repository.Insert(new HandheldParameters { Id = "seq", ParameterName = DataCollectorParameterNames.AdditionalInfo_NumOfDigitsInUtilitySeqNum, ParameterType = DataCollectorParameterType.Integer, ParameterValue = "5" });
            var session = m_Repository.GetMeterSession("route-r100-s1");
            session.NumberDials = 5;
            m_Repository.UpdateMeterSession(session);
            var info = await OpenMeterInfo("route-r100-m1");

            bool result = field == "seq" ? info.ValidSeqNum(text) : field == "dials" ? info.ValidDials(text) : info.ValidDecimals(text);

            Assert.Equal(valid, result);
        }

        // Rule: cancel puts the meter back; a role that disables meter information keeps its
        // fields read-only in edit mode.
        [Theory]
        [InlineData(null, true)]
        [InlineData(RoleOperationType.EnableEditMeterInformation, false)]
        public async Task MeterInformationRoleAndCancel(RoleOperationType? disabled, bool canEdit)
        {
            if (disabled != null)
            {
                m_Repository.Insert(new DataCollectorRole { Id = "role-x", RoleName = "Meter Reader", RolePropertyName = disabled.ToString(), RolePropertyValue = RoleAuthorizationType.Disabled });
            }
            var info = await OpenMeterInfo("route-r100-m1");
            string before = info.MeterMessage;

            info.EditCommand.Execute(null);
            Assert.Equal(canEdit, info.CanEditMeterInfo);
            info.MeterMessage = "Changed";
            info.CancelEditCommand.Execute(null);

            Assert.Equal(before, info.MeterMessage);
            Assert.Equal(before, m_Database.GetWhere<Meter>(item => item.Id == "route-r100-m1").Single().Message);
        }

        // Job: the new service wizard from the meter list: New Service, the customer's address,
        // Next, the meter number, Next, Next on the read screen stores a new customer, meter and
        // meter session on the route and opens the new meter on the reading screen.
        [Fact]
        public async Task NewServiceStoresACustomerMeterAndSessionOnTheRoute()
        {
            int meters = m_Repository.GetCustomersByRoute(RouteId).Count;
            var wizard = NewWizard();
            await wizard.OnAppearing();

            wizard.FirstButtonCommand.Execute(null);
            Assert.Equal("Next", wizard.ButtonTwoText);
            wizard.NewCustomerFullAddress = "12 New Street";
            wizard.SecondButtonCommand.Execute(null);
            wizard.NewMeterMeterNumber = "NS-1001";
            wizard.SecondButtonCommand.Execute(null);
            wizard.SecondButtonCommand.Execute(null);

            var customer = m_Database.GetWhere<Customer>(item => item.FullAddress == "12 New Street").Single();
            Assert.Equal((RouteId, NewServiceType.NewService, meters + 1), (customer.RouteId, customer.NewServiceType, m_Repository.GetCustomersByRoute(RouteId).Count));
            var meter = m_Database.GetWhere<Meter>(item => item.MeterNumber == "NS-1001").Single();
            Assert.Equal((customer.Id, true), (meter.CustomerId, meter.NewServiceFlag));
            var session = m_Database.GetWhere<MeterSession>(item => item.MeterId == meter.Id).Single();
            Assert.Equal((RouteId, ReadMethod.Manual), (session.RouteId, session.ReadMethod));
            Assert.Equal(meter.Id, m_Manager.CurrentMeterSessionInfo.MeterId);
            Assert.Contains("UpdateDetail RouteDetailView", m_Calls);
        }

        // Rule: Next on the meter step needs a meter number; on the read step a walk-by read needs
        // an endpoint id. Either alert keeps the wizard where it is and stores nothing.
        [Theory]
        [InlineData("", ReadMethod.Manual, "")]
        [InlineData("NS-2", ReadMethod.WalkBy, "")]
        [InlineData("NS-2", ReadMethod.WalkBy, "abc")]
        public async Task WizardStepsRefuseMissingEntries(string meterNumber, ReadMethod method, string endpoint)
        {
            var wizard = WizardPastMeterStep(meterNumber, method);
            wizard.EndpointIDNewService = endpoint;
            wizard.SecondButtonCommand.Execute(null);

            Assert.Contains(m_Calls, call => call.StartsWith("AlertAsync"));
            Assert.Empty(m_Database.GetWhere<Meter>(item => item.NewServiceFlag));
            Assert.DoesNotContain("UpdateDetail RouteDetailView", m_Calls);
        }

        // Rule: the read method picker shows the session's method, so a walk-by read chosen on the
        // meter step is still walk-by after Previous from the read step and Next again.
        [Fact]
        public async Task ReadMethodStaysAfterGoingBackToTheMeterStep()
        {
            var wizard = WizardPastMeterStep("NS-3", ReadMethod.WalkBy);
            wizard.FirstButtonCommand.Execute(null);

            Assert.Equal(ReadMethod.WalkBy, wizard.ReadMethodOnNewService.RMethod);
            wizard.SecondButtonCommand.Execute(null);
            wizard.EndpointIDNewService = "3100099";
            wizard.SecondButtonCommand.Execute(null);
            var meter = m_Database.GetWhere<Meter>(item => item.MeterNumber == "NS-3").Single();
            var session = m_Database.GetWhere<MeterSession>(item => item.MeterId == meter.Id).Single();
            Assert.Equal((ReadMethod.WalkBy, 3100099u), (session.ReadMethod, session.EndpointId));
        }

        // Rule: a walk-by read's request time is the device's local time: two hours back on a
        // device ten hours east of UTC is a past time, stored as picked (and in UTC), not now.
        [Fact]
        public async Task RequestTimeIsTakenAsDeviceTime()
        {
            string zone = Environment.GetEnvironmentVariable("TZ");
            Environment.SetEnvironmentVariable("TZ", "Etc/GMT-10");
            TimeZoneInfo.ClearCachedData();
            try
            {
                var wizard = WizardPastMeterStep("NS-4", ReadMethod.WalkBy);
                wizard.EndpointIDNewService = "3100099";
                wizard.AdvAMRRequestTypeOnNewService = AdvancedAMRRequestTypes.TwentyFourHourlyReads;
                DateTime picked = DateTime.Now.AddHours(-2);
                picked = new DateTime(picked.Year, picked.Month, picked.Day, picked.Hour, picked.Minute, 0);
                wizard.NewMeterSessionAdvAMRRequestDate = picked.Date;
                wizard.NewMeterSessionAdvAMRRequestTime = picked.TimeOfDay;
                wizard.SecondButtonCommand.Execute(null);

                var meter = m_Database.GetWhere<Meter>(item => item.MeterNumber == "NS-4").Single();
                var session = m_Database.GetWhere<MeterSession>(item => item.MeterId == meter.Id).Single();
                var request = m_Database.GetWhere<MeterSessionAdvancedAMR>(item => item.MeterSessionId == session.Id).Single();
                Assert.Equal((picked.ToUniversalTime().Ticks.ToString(), picked.Ticks.ToString()), (request.RequestedDateTimeTicks, request.RequestedLocalDateTimeTicks));
            }
            finally
            {
                Environment.SetEnvironmentVariable("TZ", zone);
                TimeZoneInfo.ClearCachedData();
            }
        }

        // Rule: with read item lists, the meter is stored with its session and one per read item
        // once, also after Next again past an alert on the meter step, or after going back to
        // it from the read step.
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public async Task ReadItemSessionsAreAddedOnce(bool back)
        {
            var list = new ReadItemList { ReadItemListID = "RIL1", MeterType = "W1", SupportKeyedRead = true, SupportWalkByRead = true };
            var wizard = WizardAtMeterStepWithReadItemList(list);
            wizard.SelectedReadItemList = list;
            wizard.NewMeterMeterNumber = back ? "NS-5" : "";
            if (back)
            {
                wizard.ReadMethodOnNewService = wizard.ReadMethodsCurrent.Single(item => item.RMethod == ReadMethod.WalkBy);
                wizard.SecondButtonCommand.Execute(null);
                wizard.FirstButtonCommand.Execute(null);
                wizard.SecondButtonCommand.Execute(null);
                wizard.EndpointIDNewService = "3100099";
            }
            else
            {
                wizard.SecondButtonCommand.Execute(null);
                Assert.Contains(m_Calls, call => call.StartsWith("AlertAsync"));
                wizard.NewMeterMeterNumber = "NS-5";
            }
            wizard.SecondButtonCommand.Execute(null);

            var meter = m_Database.GetWhere<Meter>(item => item.MeterNumber == "NS-5").Single();
            Assert.Equal(new[] { 1, 2, 3 }, m_Database.GetWhere<MeterSession>(item => item.MeterId == meter.Id).Select(session => session.SequenceNumber).OrderBy(number => number));
        }

        // Rule: an optical read item list's TOU rows are stored once per item, also after going
        // back from the GPS step, which starts the sessions again, and choosing the list again.
        [Fact]
        public async Task ReadItemTOUsAreStoredOnceAfterGoingBackFromTheGpsStep()
        {
            m_Repository.Insert(new HandheldParameters { Id = "gps", ParameterName = DataCollectorParameterNames.NewService_CollectGPSCoordinates, ParameterType = DataCollectorParameterType.Boolean, ParameterValue = "True" });
            var list = new ReadItemList { ReadItemListID = "RIL2", MeterType = "W1", SupportOpticalRead = true };
            var wizard = WizardAtMeterStepWithReadItemList(list);
            wizard.NewMeterMeterNumber = "NS-6";
            for (int pass = 0; pass < 2; pass++)
            {
                wizard.SelectedReadItemList = list;
                wizard.ReadMethodOnNewService = wizard.ReadMethodsCurrent.Single(item => item.RMethod == ReadMethod.Optical);
                wizard.SecondButtonCommand.Execute(null);
                if (pass == 0)
                    wizard.FirstButtonCommand.Execute(null);
            }
            wizard.SecondButtonCommand.Execute(null);

            var meter = m_Database.GetWhere<Meter>(item => item.MeterNumber == "NS-6").Single();
            var sessions = m_Database.GetWhere<MeterSession>(item => item.MeterId == meter.Id).Select(session => session.Id);
            Assert.Equal(sessions.OrderBy(id => id), m_Database.GetWhere<MeterSessionTOU>(item => item.MeterId == meter.Id).Select(tou => tou.MeterSessionInputId).OrderBy(id => id));
        }

        // Rule: the start buttons follow the user's roles (new service: create new service; spot
        // read: create ad hoc); a refused one only alerts.
        [Theory]
        [InlineData(RoleOperationType.EnableCreateNewService, true)]
        [InlineData(RoleOperationType.EnableCreateAdHoc, false)]
        public async Task StartButtonsFollowTheRoles(RoleOperationType disabled, bool newService)
        {
            m_Repository.Insert(new DataCollectorRole { Id = "role-x", RoleName = "Meter Reader", RolePropertyName = disabled.ToString(), RolePropertyValue = RoleAuthorizationType.Disabled });
            DataCollectorRoleManager.Default.Initialize();
            var wizard = NewWizard();
            string title = wizard.Title;

            (newService ? wizard.FirstButtonCommand : wizard.SecondButtonCommand).Execute(null);
            Assert.Equal(title, wizard.Title);
            Assert.Contains(m_Calls, call => call.StartsWith("AlertAsync"));

            (newService ? wizard.SecondButtonCommand : wizard.FirstButtonCommand).Execute(null);
            Assert.Equal(newService ? NewServiceType.SpotRead : NewServiceType.NewService, wizard.NewCustomer.NewServiceType);
        }

        // Rule: dials are 1 to 10 and decimals 0 to the dials; fewer dials pull the decimals down.
        [Theory]
        [InlineData(6, 3, 6, 3)]
        [InlineData(11, 0, 4, 0)]
        [InlineData(4, 5, 4, 0)]
        [InlineData(2, 2, 2, 2)]
        public async Task NewMeterDialsAndDecimals(int dials, int decimals, int keptDials, int keptDecimals)
        {
            var wizard = NewWizard();
            wizard.FirstButtonCommand.Execute(null);
            wizard.NewMeterSessionNumberDials = 4;
            wizard.NewMeterSessionNumberDecimals = 0;

            wizard.NewMeterSessionNumberDials = dials;
            wizard.NewMeterSessionNumberDecimals = decimals;

            Assert.Equal((keptDials, keptDecimals), (wizard.NewMeterSessionNumberDials, wizard.NewMeterSessionNumberDecimals));
        }

        private NewServiceSpotReadViewModel NewWizard()
        {
            return new NewServiceSpotReadViewModel(DispatchProxy.Create<ICurrentLocationManager, CoreTests.DefaultsProxy>(), DispatchProxy.Create<ISettingsNavigator, CoreTests.DefaultsProxy>(),
                m_Repository, m_Manager, m_Navigation, new ViewControlFactory(), Telemetry(), m_Dialogs);
        }

        /// <summary>A new service wizard past its customer step and Next on its meter step, with this meter number and read method.</summary>
        // Read item lists on, the list stored with two read items, and the wizard on the meter
        // step with a meter type of the list.
        private NewServiceSpotReadViewModel WizardAtMeterStepWithReadItemList(ReadItemList list)
        {
            m_Repository.Insert(new HandheldParameters { Id = "ril", ParameterName = DataCollectorParameterNames.NewService_UseRIL, ParameterType = DataCollectorParameterType.Boolean, ParameterValue = "True" });
            m_Repository.Insert(list);
            m_Repository.Insert(new ReadItem { ReadItemListID = list.ReadItemListID, TextPrompt = "KWH", Dials = 5, ReadType = "01" });
            m_Repository.Insert(new ReadItem { ReadItemListID = list.ReadItemListID, TextPrompt = "KVAR", Dials = 5, ReadType = "01" });
            var wizard = NewWizard();
            wizard.FirstButtonCommand.Execute(null);
            wizard.SecondButtonCommand.Execute(null);
            wizard.MeterTypeNewService = "Water 5/8 in";
            return wizard;
        }

        private NewServiceSpotReadViewModel WizardPastMeterStep(string meterNumber, ReadMethod method)
        {
            var wizard = NewWizard();
            wizard.FirstButtonCommand.Execute(null);
            wizard.SecondButtonCommand.Execute(null);
            wizard.NewMeterMeterNumber = meterNumber;
            wizard.ReadMethodOnNewService = wizard.ReadMethodsCurrent.Single(item => item.RMethod == method);
            wizard.SecondButtonCommand.Execute(null);
            return wizard;
        }

        private async Task<MeterInfoViewModel> OpenMeterInfo(string meterId)
        {
            m_Manager.SetCurrentMeterSession(meterId);
            DataCollectorRoleManager.Default.Initialize();
            var info = new MeterInfoViewModel(m_Navigation, m_Manager, Telemetry(), m_Dialogs, m_Repository, null);
            await info.OnAppearing();
            return info;
        }

        private static ITelemetryManager Telemetry()
        {
            return DispatchProxy.Create<ITelemetryManager, CoreTests.DefaultsProxy>();
        }

        /// <summary>
        /// The Android platform, whose assemblies the bound step controls' dispatcher looks up.
        /// </summary>
        public class PlatformProxy : CoreTests.AndroidPlatformProxy
        {
            protected override object Invoke(MethodInfo targetMethod, object[] args)
            {
                return targetMethod.Name == "GetAssemblies" ? new[] { typeof(NewServiceSpotReadViewModel).Assembly } : base.Invoke(targetMethod, args);
            }
        }
    }
}
