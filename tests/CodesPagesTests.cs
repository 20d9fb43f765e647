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
using Galrivan.Mobile.Field.Common.CoreApplication;
using Galrivan.Mobile.Field.Common.CoreApplication.Auth;
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Galrivan.Mobile.Field.Droid;
using Xunit;

namespace Galrivan.Tests
{
    /// <summary>
    /// The code pages of a meter (trouble codes, read instruction and location codes, meter type
    /// codes), skipping a meter with a skip code, and skipping all missed reads of a route: through
    /// their view models, on the app's repository and a SQLite database holding a route of three
    /// meters and the code tables. The navigation service is a recorder.
    /// </summary>
    [Collection("PhoneDataFolder")]
    public class CodesPagesTests : IDisposable
    {
        private readonly SqliteDatabaseManager m_Database;
        private readonly DataRepository m_Repository;
        private readonly AppSettings m_AppSettings;
        private readonly CurrentModelManager m_Manager;
        private readonly List<string> m_Navigation = new List<string>();
        private readonly IMobileNavigationService m_NavigationService;
        private readonly IDialogs m_Dialogs = HeadEndTests.DialogsRecorder.Create();
        private readonly MeterSessionHelper m_MeterSessionHelper;
        private readonly Route m_Route;

        public CodesPagesTests()
        {
            Environment.SetEnvironmentVariable("ANDROID_DATA_ROOT", Path.Combine(Path.GetTempPath(), "codes-tests-" + Guid.NewGuid().ToString("N")));
            AndroidStandIn.Phone.Install(typeof(AndroidSecureSettings).Assembly);
            var osSettings = new AndroidSettings();
            var systemIO = new AndroidSystemIO();
            m_AppSettings = new AppSettings(new AndroidSecureSettings()) { DeviceId = "device-1", UserName = "jsmith" };
            var logger = new FileLogger(new DefaultLogFormatter(), osSettings, systemIO, m_AppSettings);
            logger.Initialize();
            Logger.Initialize(logger);
            Xamarin.Forms.Device.PlatformServices = DispatchProxy.Create<Xamarin.Forms.Internals.IPlatformServices, CoreTests.AndroidPlatformProxy>();

            m_Database = EmptyDatabase.Open(osSettings, systemIO);
            m_Repository = new DataRepository(m_Database, m_AppSettings);
            m_Manager = new CurrentModelManager(m_Repository, m_AppSettings);
            m_NavigationService = DispatchProxy.Create<IMobileNavigationService, NavigationRecorder>();
            ((NavigationRecorder)(object)m_NavigationService).Calls = m_Navigation;
            // The phone's sounds and vibration for a refused key.
            NotificationHelper.Initialize(Proxy<IVibrate>(), Proxy<INotificationAudio>());
            var statistics = new RouteStatisticsManager(m_Manager, Proxy<IServerCommunicationController>(), m_AppSettings, m_Repository, Proxy<IUserManager>());
            m_MeterSessionHelper = new MeterSessionHelper(m_Repository, m_AppSettings, statistics);
            SimpleIoc.Default.Reset();
            SimpleIoc.Default.Register<IRepository>(() => m_Repository);
            SimpleIoc.Default.Register<IAppSettings>(() => m_AppSettings);
            SimpleIoc.Default.Register<ICurrentModelManager>(() => m_Manager);
            SimpleIoc.Default.Register<IMeterSessionHelper>(() => m_MeterSessionHelper);

            AddCodeTables();
            m_Route = AddRoute();
        }

        public void Dispose()
        {
            m_Database.Close();
            Logger.Default.CloseStream();
        }

        // Job: a trouble code checked in the list goes into the meter session's first trouble code
        // and is stored when the page is left.
        [Fact]
        public async Task ATroubleCodeIsAddedToTheMeterSessionAndStored()
        {
            await OpenMeterAsync(1);
            var page = new EditTroubleCodesViewModel(m_NavigationService, m_Repository, m_Manager, Proxy<ITelemetryManager>(), m_Dialogs, Proxy<IRadioHelper>());

            page.TroubleCodes.Single(code => code.Code == "02").Checked = true;
            await page.OnDisappearing();

            Assert.Equal("02", page.FirstCode);
            Assert.Equal("02", StoredSession(1).TroubleCode1);
            Assert.Empty(m_Navigation);
        }

        // Rule: a typed trouble code keeps only characters that some code has at that place; a
        // code that is not in the list is cleared when the page is left and not stored.
        [Theory]
        [InlineData("03", "03", "03")]
        [InlineData("09", "0", "")]
        [InlineData("0", "0", "")]
        public async Task ATypedTroubleCodeIsKeptOnlyWhenItIsInTheList(string typed, string shown, string stored)
        {
            await OpenMeterAsync(1);
            var page = new EditTroubleCodesViewModel(m_NavigationService, m_Repository, m_Manager, Proxy<ITelemetryManager>(), m_Dialogs, Proxy<IRadioHelper>());
            page.FirstCode = string.Empty;

            foreach (var length in Enumerable.Range(1, typed.Length))
            {
                page.FirstCode = typed.Substring(0, length);
            }
            Assert.Equal(shown, page.FirstCode);

            page.TroubleMessage = "dog";
            await page.OnDisappearing();

            Assert.Equal(stored, StoredSession(1).TroubleCode1);
        }

        // Job: a stored trouble code the user deletes from its entry is stored cleared when the
        // page is left.
        [Fact]
        public async Task ATroubleCodeDeletedFromItsEntryIsStoredCleared()
        {
            await OpenMeterAsync(1);
            var page = new EditTroubleCodesViewModel(m_NavigationService, m_Repository, m_Manager, Proxy<ITelemetryManager>(), m_Dialogs, Proxy<IRadioHelper>());
            page.TroubleCodes.Single(code => code.Code == "02").Checked = true;
            await page.OnDisappearing();
            Assert.Equal("02", m_Database.Get<MeterSession>(StoredSession(1).Id).TroubleCode1);

            page = new EditTroubleCodesViewModel(m_NavigationService, m_Repository, m_Manager, Proxy<ITelemetryManager>(), m_Dialogs, Proxy<IRadioHelper>());
            await page.OnAppearing();
            page.FirstCode = "0";
            page.FirstCode = string.Empty;
            await page.OnDisappearing();

            Assert.Equal("", m_Database.Get<MeterSession>(StoredSession(1).Id).TroubleCode1);
        }

        // Job: the codes page opens the editor on read instruction codes (1) or meter location
        // codes (2); a code typed there is checked in the list, shows its translation and is
        // stored with the meter when the editor is left.
        [Theory]
        [InlineData(1, "R2", "Read at back door")]
        [InlineData(2, "L1", "Basement")]
        public async Task AnInstructionOrLocationCodeIsEditedAndStored(int codeType, string code, string translation)
        {
            SetRole(RoleAuthorizationType.Enabled);
            await OpenMeterAsync(2);
            var codes = new CodesViewModel(m_NavigationService, m_Repository, m_Manager, Proxy<ITelemetryManager>(), m_Dialogs, Proxy<IRadioHelper>());
            (codeType == 1 ? codes.EditReadInstructionCodes : codes.EditLocationCodes).Execute(null);
            Assert.Equal(new[] { "NavigateTo EditCodesView codes " + codeType }, m_Navigation);

            var editor = new EditCodesViewModel(m_NavigationService, m_Repository, m_Manager, Proxy<ITelemetryManager>(), m_Dialogs, Proxy<IRadioHelper>());
            editor.Initialize(new EditCodesViewNavigationParam { CodeEnumType = codeType, CodeType = typeof(InstructionLocationCode) });
            editor.SecondCode = code.ToLower();
            await editor.OnDisappearing();

            Assert.Equal(code, editor.SecondCode);
            Assert.Equal(translation, editor.SecondTranslation);
            Assert.True(editor.InstructionLocationCodes.Single(item => item.Code == code).Checked);
            var meter = m_Repository.GetMeter(m_Manager.CurrentMeterSessionInfo.MeterId);
            Assert.Equal(code, codeType == 1 ? meter.SecondReadInstructionCode : meter.SecondLocationCode);
            Assert.Equal("L2", meter.FirstLocationCode);
        }

        // Rule: a user whose role denies editing the codes is told so and the editor does not
        // open; a read-only user opens it, but what is typed there is not taken nor stored.
        [Theory]
        [InlineData(RoleAuthorizationType.Disabled, false, "L2")]
        [InlineData(RoleAuthorizationType.ReadOnly, true, "L2")]
        public async Task TheRoleDecidesWhetherTheCodesCanBeEdited(RoleAuthorizationType role, bool opens, string stored)
        {
            SetRole(role);
            await OpenMeterAsync(2);
            var codes = new CodesViewModel(m_NavigationService, m_Repository, m_Manager, Proxy<ITelemetryManager>(), m_Dialogs, Proxy<IRadioHelper>());
            codes.EditLocationCodes.Execute(null);
            Assert.Equal(opens, m_Navigation.Contains("NavigateTo EditCodesView codes 2"));
            Assert.Equal(!opens, ((HeadEndTests.DialogsRecorder)(object)m_Dialogs).Alerts.Contains("Authorization Failed: Edit Meter Location Codes is not permitted."));

            var editor = new EditCodesViewModel(m_NavigationService, m_Repository, m_Manager, Proxy<ITelemetryManager>(), m_Dialogs, Proxy<IRadioHelper>());
            editor.Initialize(new EditCodesViewNavigationParam { CodeEnumType = 2, CodeType = typeof(InstructionLocationCode) });
            editor.FirstCode = "L1";
            editor.InstructionLocationCodes.Single(item => item.Code == "L1").Checked = true;
            await editor.OnDisappearing();

            Assert.Equal(stored, editor.FirstCode);
            Assert.Equal(stored, m_Repository.GetMeter(m_Manager.CurrentMeterSessionInfo.MeterId).FirstLocationCode);
        }

        // Job: a meter type code typed on the meter type page is the meter type chosen when the
        // page is left; a code that is not in the list leaves the choice as it was.
        [Theory]
        [InlineData("g1", "G1")]
        [InlineData("W", null)]
        public async Task AMeterTypeCodeIsSet(string typed, string chosen)
        {
            await OpenMeterAsync(1);
            var page = new MeterTypeCodesViewModel(m_NavigationService, m_Repository, m_Manager, Proxy<ITelemetryManager>(), m_AppSettings, m_Dialogs, Proxy<IRadioHelper>());

            page.EnteredCode = typed;
            page.OnBackButtonPressed();

            Assert.Equal(chosen, m_Manager.ChangedMeterType);
            Assert.Equal(chosen != null, page.MeterTypeCodes.Single(code => code.Code == "G1").Checked);
        }

        // Job: the current meter is skipped with the skip code typed; the session is stored as
        // skipped with that code and the reading screen moves on to the next meter.
        [Fact]
        public async Task ASkipCodeIsSavedForTheMeter()
        {
            await OpenMeterAsync(1);
            var page = new SkipCodesViewModel(m_NavigationService, m_Repository, m_Manager, m_MeterSessionHelper, Proxy<ITelemetryManager>(), m_Dialogs, Proxy<IRadioHelper>());

            page.EnteredCode = "11";
            Assert.True(page.IsSkipCodeSelected);
            Assert.True(page.SkipCodes.Single(code => code.Code == "11").Checked);
            await page.SaveAsync();

            var stored = StoredSession(1);
            Assert.Equal(ReadCodeType.Skipped, stored.ReadCode);
            Assert.Equal("11", stored.SkipCode);
            Assert.Equal(new[] { "GoBack" }, m_Navigation);
            Assert.Equal("M-2", m_Manager.CurrentMeterSessionInfo.MeterNumber);
        }

        // Rule: the skip code entry keeps only characters some code has at that place and no more
        // than the longest code; a code not in the list is not saved, and the user is told so.
        [Theory]
        [InlineData("11", "11", true)]
        [InlineData("1", "1", false)]
        [InlineData("19", "1", false)]
        [InlineData("111", "11", true)]
        public async Task AnEnteredSkipCodeMustBeInTheList(string typed, string entered, bool saved)
        {
            await OpenMeterAsync(1);
            var page = new SkipCodesViewModel(m_NavigationService, m_Repository, m_Manager, m_MeterSessionHelper, Proxy<ITelemetryManager>(), m_Dialogs, Proxy<IRadioHelper>());

            foreach (var length in Enumerable.Range(1, typed.Length))
            {
                page.EnteredCode = typed.Substring(0, length);
            }
            Assert.Equal(entered, page.EnteredCode);
            await page.SaveAsync();

            Assert.Equal(saved ? ReadCodeType.Skipped : ReadCodeType.Missed, StoredSession(1).ReadCode);
            Assert.Equal(!saved, ((HeadEndTests.DialogsRecorder)(object)m_Dialogs).Alerts.Contains("Error: Skip code 1 is not a valid skip code."));
        }

        // Job: skip all missed reads: the route is selected, then a skip code; every missed meter
        // of the route is stored as skipped with it, the read one keeps its read, and the page
        // closes. Rule: Next and Apply are enabled only once a route, then a code, is chosen.
        [Fact]
        public async Task SkipAllMissedReadsMarksTheUnreadMetersOfARouteSkipped()
        {
            var page = new SkipAllMissedReadsViewModel(m_Manager, m_Repository, m_AppSettings, m_NavigationService, new ViewControlFactory(),
                Proxy<ITelemetryManager>(), ConfirmingDialogs(), Proxy<IRadioHelper>(), Proxy<IKeyboardManager>());
            await page.OnAppearing();

            Assert.Equal(new[] { "R1F" }, page.Routes.Select(route => route.DisplayRouteIdFileId));
            Assert.False(page.NextApplyButtonEnbled);
            page.Routes.Single().IsSelected = true;
            Assert.True(page.NextApplyButtonEnbled);

            await page.GotoSkipCodeView();
            Assert.False(page.NextApplyButtonEnbled);
            page.SkipCodes.Single(code => code.Code == "10").Checked = true;
            Assert.Equal("10", page.EnteredCode);
            Assert.True(page.NextApplyButtonEnbled);
            await page.ApplySkipCode();

            var sessions = m_Repository.GetMeterSessionsByRouteId(m_Route.RouteId).OrderBy(session => session.SequenceNumber).ToList();
            Assert.Equal(new[] { ReadCodeType.Skipped, ReadCodeType.Keyed, ReadCodeType.Skipped },
                sessions.Select(session => session.ReadCode));
            Assert.Equal(new[] { "10", null, "10" }, sessions.Select(session => string.IsNullOrEmpty(session.SkipCode) ? null : session.SkipCode));
            Assert.Equal(new[] { "GoBack" }, m_Navigation);
        }

        private async Task OpenMeterAsync(int sequence)
        {
            m_Manager.ActiveRoutes.Add(m_Repository.GetRoutes().Single(r => r.Id == m_Route.Id));
            await m_Manager.LoadAllItems();
            m_Manager.SetCurrentMeterSession(m_Manager.AllMeterSessionInfoProxyList.Single(item => item.MeterNumber == "M-" + sequence).MeterId);
            // The reading screen the code pages return to.
            m_Manager.CurrentRouteDetails = new RouteDetailViewModel(m_NavigationService, m_Repository, m_Manager, m_AppSettings, Proxy<ITelemetryManager>(), Proxy<IDriveByState>(),
                Proxy<IServerCommunicationController>(), m_Dialogs, Proxy<IRadioManager>(), Proxy<IRadioHelper>(), Proxy<ICurrentLocationManager>(),
                new ViewControlFactory(), Proxy<IAuthTokenHelper>(), Proxy<ILicenseCheck>(), Proxy<IRadioRegistrar>());
        }

        private MeterSession StoredSession(int sequence)
        {
            return m_Repository.GetMeterSessionsByRouteId(m_Route.RouteId).Single(session => session.SequenceNumber == sequence);
        }

        private void SetRole(RoleAuthorizationType permission)
        {
            m_Repository.Insert(new DataCollectorRole { RoleName = "Data Collector Operator", RolePropertyName = nameof(RoleOperationType.EnableEditMeterLocationAndReadInstructionCodes), RolePropertyValue = permission });
            DataCollectorRoleManager.Default.Initialize();
        }

        private static T Proxy<T>() => DispatchProxy.Create<T, CoreTests.DefaultsProxy>();

        /// <summary>
        /// The navigation service: records each call with its arguments.
        /// </summary>
        public class NavigationRecorder : CoreTests.DefaultsProxy
        {
            public List<string> Calls { get; set; }

            protected override object Invoke(MethodInfo targetMethod, object[] args)
            {
                Calls.Add(string.Join(" ", new[] { targetMethod.Name }.Concat(args.Select(arg => arg is EditCodesViewNavigationParam param ? "codes " + param.CodeEnumType : arg?.ToString()))));
                return base.Invoke(targetMethod, args);
            }
        }

        private static IDialogs ConfirmingDialogs() => DispatchProxy.Create<IDialogs, Confirming>();

        /// <summary>
        /// The user answers Ok to every question.
        /// </summary>
        public class Confirming : HeadEndTests.DialogsRecorder
        {
            protected override object Invoke(MethodInfo targetMethod, object[] args)
            {
                return targetMethod.ReturnType == typeof(Task<bool>) ? Task.FromResult(true) : base.Invoke(targetMethod, args);
            }
        }

        private void AddCodeTables()
        {
            foreach (var (code, translation) in new[] { ("01", "Dog in yard"), ("02", "Meter damaged"), ("03", "Dial fogged") })
            {
                m_Repository.Insert(new TroubleCode { Code = code, Translation = translation });
            }
            foreach (var code in new[] { "10", "11", "12" })
            {
                m_Repository.Insert(new SkipCode { Code = code, Translation = "Skip " + code });
            }
            m_Repository.Insert(new InstructionLocationCode { Code = "R1", Translation = "Knock first", InstructionLocationCodeType = InstructionLocationCodeType.Instruction });
            m_Repository.Insert(new InstructionLocationCode { Code = "R2", Translation = "Read at back door", InstructionLocationCodeType = InstructionLocationCodeType.Instruction });
            m_Repository.Insert(new InstructionLocationCode { Code = "L1", Translation = "Basement", InstructionLocationCodeType = InstructionLocationCodeType.Location });
            m_Repository.Insert(new InstructionLocationCode { Code = "L2", Translation = "Side of house", InstructionLocationCodeType = InstructionLocationCodeType.Location });
            m_Repository.Insert(new MeterTypeCode { Code = "W1", Translation = "Water 5/8" });
            m_Repository.Insert(new MeterTypeCode { Code = "G1", Translation = "Gas residential" });
        }

        /// <summary>
        /// Route R1 of this device: M-1 and M-3 missed, M-2 (location code L2) read.
        /// </summary>
        private Route AddRoute()
        {
            var route = new Route { DisplayId = "R1", FileId = "F", DeviceId = m_AppSettings.DeviceId };
            route.RouteId = route.Id;
            m_Repository.Insert(route);
            foreach (var sequence in new[] { 1, 2, 3 })
            {
                var customer = new Customer { RouteId = route.Id, FullName = "C" + sequence, FullAddress = sequence + " Oak Street", SequenceNumber = sequence };
                m_Repository.Insert(customer);
                var meter = new Meter { RouteId = route.Id, CustomerId = customer.Id, MeterNumber = "M-" + sequence, GalrivanSequenceNumber = sequence, FirstLocationCode = sequence == 2 ? "L2" : null };
                m_Repository.InsertMeter(meter);
                m_Repository.InsertMeterSession(new MeterSession { RouteId = route.Id, MeterId = meter.Id, SequenceNumber = sequence, ReadMethod = ReadMethod.Manual,
                    ReadCode = sequence == 2 ? ReadCodeType.Keyed : ReadCodeType.Missed });
            }
            return route;
        }
    }
}
