/*
 * Drives the change meter wizard through its view model and checks what it writes to the phone's
 * database and what it refuses. InitializeAsync starts a SyncedPhone in a fresh temp folder and,
 * in its callback, resets SimpleIoc.Default and registers the phone's repository, the settings, a
 * survey helper and the recording dialogs. It then loads route R100 into a CurrentModelManager and
 * initializes the role manager. Every test opens the wizard through OpenChangeMeter, which makes
 * the chosen meter current first. The step factory hands out Step objects carrying only their
 * name, so a test tells which wizard step is showing by comparing that name with
 * ViewControlFactory's constants.
 */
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
    /// The change meter wizard (ChangeMeterViewModel) through its view model, on route R100 loaded
    /// from the head-end stand-in into the app's SQLite database. Navigation and sounds are
    /// recorders; the dialogs record too and answer the final-read prompt with m_FinalRead.
    /// </summary>
    [Collection("PhoneDataFolder")]
    public class ChangeMeterTests : IAsyncLifetime
    {
        /// <summary>
        /// Used both to pick the route loaded into the manager and to check the RouteId of the new
        /// meter's session.
        /// </summary>
        private const string RouteId = "route-r100";
        /// <summary>
        /// xUnit builds a new instance of this class for each test, so every test gets its own
        /// folder.
        /// </summary>
        private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "galrivan-change-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// One log for all recorders: navigation, vibration, audio and dialog calls are appended
        /// here as text, and tests search it, for example for "AlertAsync" or "UpdateDetail
        /// RouteDetailView".
        /// </summary>
        private readonly List<string> m_Calls = new List<string>();
        private SyncedPhone m_Phone;
        private SqliteDatabaseManager m_Database;
        private DataRepository m_Repository;
        private ServerCommunicationController m_Controller;
        private CurrentModelManager m_Manager;
        private IMobileNavigationService m_Navigation;
        private IDialogs m_Dialogs;
        /// <summary>
        /// Read through a lambda when the prompt is shown, not when the dialogs are built, so a
        /// test can change it before opening the wizard.
        /// </summary>
        private string m_FinalRead = "0123";

        public async Task InitializeAsync()
        {
            var settings = new AppSettings(new MemorySecureSettings());
            // Device.PlatformServices is static and is set to a proxy from WizardTests before any
            // view model code runs.
            Xamarin.Forms.Device.PlatformServices = DispatchProxy.Create<Xamarin.Forms.Internals.IPlatformServices, WizardTests.PlatformProxy>();
            m_Phone = await SyncedPhone.StartAsync(m_Dir, settings, phone =>
            {
                // Reset clears registrations left in the process-wide container by earlier tests;
                // the repository is also kept in m_Repository for the test's own calls.
                var repository = m_Repository = phone.Repository;
                SimpleIoc.Default.Reset();
                SimpleIoc.Default.Register<IRepository>(() => repository);
                SimpleIoc.Default.Register<IAppSettings>(() => settings);
                SimpleIoc.Default.Register(() => DispatchProxy.Create<ISurveyHelper, CoreTests.DefaultsProxy>());
                // The same dialogs instance goes into m_Dialogs and into SimpleIoc, so the view
                // model built in OpenChangeMeter and anything resolved from the container record
                // into the same m_Calls.
                var dialogs = m_Dialogs = PromptAnswer.Create(m_Calls, () => m_FinalRead);
                SimpleIoc.Default.Register(() => dialogs);
            });
            m_Database = m_Phone.Database;
            m_Controller = m_Phone.Controller;

            m_Navigation = EditPagesTests.Recorder.Create<IMobileNavigationService>(m_Calls);
            // NotificationHelper is initialized statically, so vibration and sound calls made by
            // the wizard land in m_Calls too.
            NotificationHelper.Initialize(EditPagesTests.Recorder.Create<IVibrate>(m_Calls), EditPagesTests.Recorder.Create<INotificationAudio>(m_Calls));
            m_Manager = new CurrentModelManager(m_Repository, settings);
            // Single throws unless the repository holds exactly one route with id route-r100.
            m_Manager.ActiveRoutes.Add(m_Repository.GetRoutes().Single(route => route.Id == RouteId));
            await m_Manager.LoadAllItems();
            DataCollectorRoleManager.Default.Initialize();
        }

        public async Task DisposeAsync()
        {
            await m_Phone.DisposeAsync();
        }

        // Job: Change Meter on an unread meter: the new meter number, OK, the final read keyed in
        // the prompt, OK on the read data step stores the old meter's final read, marks the old
        // meter changed and stores the new meter with its unread session, which becomes current.
        [Fact]
        public async Task ChangeMeterStoresTheFinalReadAndTheNewMeter()
        {
            // Meter route-r100-m2 is unread before the change, so its session starts as Missed.
            var change = await OpenChangeMeter("route-r100-m2");
            change.ChangeMeterMeterNumber = "CM-2001";
            // The first OK checks the meter data step and, through the prompt, takes the old
            // meter's final read (m_FinalRead, 0123 by default); it then moves to the read item
            // step, as the next line checks.
            change.ChangeMeterOkCommand.Execute(null);
            Assert.Equal(ViewControlFactory.CHANGE_METER_READITEM_CONTROL, ((Step)change.ContentViewContent).Name);
            // The dials entered on the read item step must reach the new session as NumberDials 6
            // once the second OK is executed.
            change.ChangeMeterReadItemDials = "6";
            change.ChangeMeterOkCommand.Execute(null);

            var oldSession = m_Database.GetWhere<MeterSession>(item => item.MeterId == "route-r100-m2").Single();
            // The prompted 0123 is stored on the old meter's session as a keyed read.
            Assert.Equal(("0123", ReadCodeType.Keyed), (oldSession.MeterValue, oldSession.ReadCode));
            var oldMeter = m_Database.GetWhere<Meter>(item => item.Id == "route-r100-m2").Single();
            Assert.Equal(("CM-2001", true), (oldMeter.ChangedMeterNumber, oldMeter.IsMeterDataChangedByChangeMeter));
            var meter = m_Database.GetWhere<Meter>(item => item.MeterNumber == "CM-2001").Single();
            // The new meter is found by its number and must keep the old meter's customer.
            Assert.Equal(oldMeter.CustomerId, meter.CustomerId);
            var session = m_Database.GetWhere<MeterSession>(item => item.MeterId == meter.Id).Single();
            // The new meter's session is on R100 with 6 dials, unread (Missed) and flagged as
            // added by change meter; the manager's current session is expected to be this new one.
            Assert.Equal((RouteId, 6, ReadCodeType.Missed, true), (session.RouteId, session.NumberDials, session.ReadCode, session.IsChangeMeterSessionDataAdd));
            Assert.Equal("CM-2001", m_Manager.CurrentMeterSessionInfo.MeterNumber);
            Assert.Contains("UpdateDetail RouteDetailView", m_Calls);
        }

        // Rule: the new meter's number, dials, decimals and walk-by endpoint, and the old meter's
        // final read (digits, no more than its dials) are checked; a refusal alerts and the
        // wizard stays on its step.
        [Theory]
        [InlineData("", "4", "0", false, "0123", false)]
        [InlineData("M1001", "4", "0", false, "0123", false)]
        [InlineData("CM-1", "0", "0", false, "0123", false)]
        [InlineData("CM-1", "4", "4", false, "0123", false)]
        [InlineData("CM-1", "4", "1", true, "0123", false)]
        [InlineData("CM-1", "4", "1", false, "12a", false)]
        [InlineData("CM-1", "4", "1", false, "123456789", false)]
        [InlineData("CM-1", "4", "1", false, "0123", true)]
        public async Task ChangeMeterEntriesAreChecked(string number, string dials, string decimals, bool walkBy, string finalRead, bool passes)
        {
            // Only the last row passes; every other row differs from it in one entry: an empty
            // number, the old meter's own number, 0 dials, 4 decimals on 4 dials, WalkBy as the
            // read method, a final read with a letter (12a), or a nine-digit final read.
            m_FinalRead = finalRead;
            var change = await OpenChangeMeter("route-r100-m2");
            string oldNumber = m_Repository.GetMeter("route-r100-m2").MeterNumber;
            // A number of M1001 is replaced by the meter's current number from the repository, so
            // that row enters the old meter's own number as the new one.
            change.ChangeMeterMeterNumber = number == "M1001" ? oldNumber : number;
            change.ChangeMeterReadItemDials = dials;
            change.ChangeMeterReadItemDecimals = decimals;
            // Single throws unless ReadMethodList offers exactly one method of the wanted kind.
            change.SelectedChangeMeterReadMethod = change.ReadMethodList.Single(method => method.RMethod == (walkBy ? ReadMethod.WalkBy : ReadMethod.Manual));

            change.ChangeMeterOkCommand.Execute(null);

            // All checks happen on this first OK: a refusal keeps the wizard on the meter data
            // step, while a pass moves it to the read item step.
            Assert.Equal(passes ? ViewControlFactory.CHANGE_METER_READITEM_CONTROL : ViewControlFactory.METER_DATA_CONTROL, ((Step)change.ContentViewContent).Name);
            // A refusal must record at least one AlertAsync call and a pass none.
            Assert.Equal(!passes, m_Calls.Any(call => call.StartsWith("AlertAsync")));
            // Keyed shows that the final read was stored; a refused entry leaves the old session
            // Missed, as it was before.
            Assert.Equal(passes ? ReadCodeType.Keyed : ReadCodeType.Missed, m_Database.GetWhere<MeterSession>(item => item.MeterId == "route-r100-m2").Single().ReadCode);
        }

        private async Task<ChangeMeterViewModel> OpenChangeMeter(string meterId)
        {
            // The meter is made current before the view model is built, since the view model is
            // given this manager; OnAppearing is awaited before the view model is handed to the
            // test.
            m_Manager.SetCurrentMeterSession(meterId);
            var change = new ChangeMeterViewModel(m_Repository, m_Manager, m_Navigation, new Steps(), DispatchProxy.Create<ITelemetryManager, CoreTests.DefaultsProxy>(), m_Dialogs);
            await change.OnAppearing();
            return change;
        }

        /// <summary>
        /// The wizard's steps by name (the step controls need the app's resources).
        /// </summary>
        private class Steps : IViewControlFactory
        {
            /// <summary>
            /// GetControlByName always gives null here; the simple navigation controls are Steps
            /// that only carry the requested name.
            /// </summary>
            public IReadingDialog GetControlByName(string controlName) => null;
            public ISimpleNavigationControl GetSimpleNavigationControlByName(string controlName) => new Step { Name = controlName };
        }

        private class Step : ISimpleNavigationControl
        {
            public string Name;
            public object BindingContext { get; set; }
        }

        /// <summary>
        /// The dialogs: every call recorded, the text prompt answered with the given text.
        /// </summary>
        public class PromptAnswer : EditPagesTests.Recorder
        {
            private Func<string> m_Answer;

            /// <summary>
            /// Builds two proxies: a Recorder that logs every call into calls, and a PromptAnswer
            /// wrapping it. The cast through object is needed because DispatchProxy.Create types
            /// its result as IDialogs, while the generated class derives from PromptAnswer.
            /// </summary>
            public static IDialogs Create(List<string> calls, Func<string> answer)
            {
                var proxy = Create<IDialogs>(calls);
                var dialogs = DispatchProxy.Create<IDialogs, PromptAnswer>();
                ((PromptAnswer)(object)dialogs).m_Inner = proxy;
                ((PromptAnswer)(object)dialogs).m_Answer = answer;
                return dialogs;
            }

            private IDialogs m_Inner;

            protected override object Invoke(MethodInfo targetMethod, object[] args)
            {
                // The inner recorder is always called first, so a prompt is logged in m_Calls like
                // any other dialog call.
                object result = targetMethod.Invoke(m_Inner, args);
                // For ShowTextDialogAsync the recorder's result is dropped and a tuple of true and
                // the answer is returned; the answer is read at this moment, so it reflects
                // m_FinalRead at prompt time.
                return targetMethod.Name == nameof(IDialogs.ShowTextDialogAsync) ? Task.FromResult(Tuple.Create(true, m_Answer())) : result;
            }
        }
    }
}
