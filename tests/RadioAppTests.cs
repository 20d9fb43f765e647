/*
 * Exercises the radio side of the app on the simulator. AndroidRadioRegistrar builds radio
 * settings, writes an MC3 log and turns it into a simulator configuration; LicenseCheck sets its
 * flags from a licence; RadioManager and RadioHelper are wired through SimpleIoc as the app wires
 * them. The radio classes share the RadioProcessState collection so they do not run in parallel.
 * They change process-wide state (the Toolbelt radio registry, the logger, the MC3 log hooks and
 * the default container), and each test undoes it in finally or Dispose. Answering<T> answers an
 * interface's members by name and records the calls; reads arrive on events, gather in concurrent
 * queues and are polled by WaitFor.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Galrivan.Mobile.Field.Common.Core.Logging;
using Galrivan.Mobile.Field.Common.CoreApplication;
using Galrivan.Mobile.Field.Common.CoreApplication.Auth;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using Galrivan.Mobile.Field.Common.CoreApplication.Services.Geolocation;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Field.Droid;
using Galrivan.Mobile.Radio;
using Galrivan.Mobile.Radio.Communication;
using Galrivan.Mobile.Radio.Communication.SRead;
using Galrivan.Mobile.Radio.Communication.SRead.Endpoints;
using Galrivan.Mobile.Radio.Communication.SRead.Simulator;
using Galrivan.Mobile.Radio.Diagnostics;
using Galrivan.Mobile.Radio.SRead;
using Galrivan.Mobile.Radio.SRead.Droid;
using GalaSoft.MvvmLight.Ioc;
using Xunit;

namespace Galrivan.Tests
{
    /// <summary>The app's side of the radio: its MC3 log reader and its radio registrar on the simulator.</summary>
    [Collection("RadioProcessState")]
    public class RadioAppTests
    {
        /// <summary>
        /// Polls every 20 ms for up to 10 seconds and returns quietly on timeout, so the asserts
        /// after the call decide the outcome.
        /// </summary>
        private static void WaitFor(Func<bool> condition)
        {
            var deadline = DateTime.UtcNow.AddSeconds(10);
            while (!condition() && DateTime.UtcNow < deadline)
            {
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Subscribes before connecting so no early read is lost, waits for at least count reads,
        /// then disconnects. Readings are sorted so arrival order does not matter, and any extra
        /// reads that came in before the disconnect are included.
        /// </summary>
        private static async Task<uint[]> ReadAll(ChoiceConnectRadio radio, int count)
        {
            // EndpointRead may be raised off the test's thread, so reads go into a concurrent
            // queue.
            var reads = new ConcurrentQueue<ChoiceConnectEndpoint>();
            radio.EndpointRead += (s, e) => reads.Enqueue(e.Data);
            await radio.Connect();
            await radio.StartRead();
            WaitFor(() => reads.Count >= count);
            await radio.Disconnect();
            return reads.Select(r => ((ISupportConsumption)r).Reading.Read).OrderBy(x => x).ToArray();
        }

        [Fact]
        public async Task Mc3LogWrittenWhileReadingBecomesTheSimulatorConfigurationAndIsReplayed()
        {
            // A fresh data folder per test, so the one MC3 log found below is this test's.
            Environment.SetEnvironmentVariable("ANDROID_DATA_ROOT", Path.Combine(Path.GetTempPath(), "radio-app-tests-" + Guid.NewGuid().ToString("N")));
            AndroidStandIn.Phone.Install(typeof(AndroidRadioRegistrar).Assembly);
            // With the virtual type the registrar builds simulator settings rather than the
            // phone's radio, as RadioTypeSettingSelectsTheSimulatorOrThePhonesRadio checks.
            UseRadioType(RadioType.Virtual);
            var appSettings = new AppSettings(new AndroidSecureSettings());
            Logger.Initialize(new FileLogger(new DefaultLogFormatter(), new AndroidSettings(), new AndroidSystemIO(), appSettings));
            var registrar = new AndroidRadioRegistrar();
            try
            {
                // A vehicle's MC receiver (Super Raptor) logs its traffic.
                var settings = registrar.BuildRadioSettings("MC3 Simulator", "Super Raptor");
                settings.CommunicationType = CommunicationType.RS232;
                // Six reads are collected; the logger stream is closed afterwards so the whole log
                // is on disk before it is read.
                var reads = await ReadAll(registrar.RegisterRadio(settings), 6);
                registrar.CloseLoggerStream();

                // Assert.Single fails if no log or more than one log was written.
                string log = Assert.Single(Directory.GetFiles(Logger.Default.LogFileDirectory, "*_log.mc3"));
                var entries = MC3LogReader.ReadEntries(log).ToList();
                Assert.Contains(entries, e => e.MessageSource == (byte)MC3LogSource.MsgToPrimary);
                // These primary messages must number exactly the six reads collected.
                Assert.Equal(6, entries.Count(e => e.MessageSource == (byte)MC3LogSource.MsgFromPrimary && e.MessageType == 0x68 && e.MessageId != 0x82));

                // The configuration is built from the log just written, and the simulator file
                // names that log as its source.
                Assert.True(registrar.CreateSimulatorConfiguration());
                Assert.Equal(log, (string)XDocument.Load(registrar.Simulator).Root.Attribute("Mc3LogFileSource"));
                // A second radio on the replay port must yield the same sorted readings as the
                // live run.
                var replay = registrar.RegisterRadio(registrar.BuildRadioSettings("MC3 Simulator", "Fake01"));
                Assert.Equal(reads, await ReadAll(replay, 6));
            }
            finally
            {
                // Clearing the MC3 and log hooks, the streams, the logger and the Toolbelt radios
                // keeps them from reaching later tests in the collection.
                MC3Log.WriteToMC3Log = null;
                Log.LogProvider = null;
                registrar.CloseLoggerStream();
                Logger.Default?.CloseStream();
                Logger.Initialize(null);
                Toolbelt.DeregisterRadio<IChoiceConnectRadio>();
                Toolbelt.GPSRadio = null;
            }
        }

        private static void UseRadioType(RadioType radioType)
        {
            // Any earlier IAppSettings is unregistered first, so this settings object, holding the
            // chosen radio type, is the one the registrar resolves.
            var settings = new AppSettings(new AndroidSecureSettings()) { ChoiceConnectRadioType = radioType.ToString() };
            if (SimpleIoc.Default.IsRegistered<IAppSettings>())
            {
                SimpleIoc.Default.Unregister<IAppSettings>();
            }
            SimpleIoc.Default.Register<IAppSettings>(() => settings);
        }

        [Theory]
        [InlineData(RadioType.Virtual, typeof(FakeBlePlatform))]
        [InlineData(RadioType.ChoiceConnect, typeof(PlatformAndroid))]
        public void RadioTypeSettingSelectsTheSimulatorOrThePhonesRadio(RadioType radioType, Type platform)
        {
            Environment.SetEnvironmentVariable("ANDROID_DATA_ROOT", Path.Combine(Path.GetTempPath(), "radio-app-tests-" + Guid.NewGuid().ToString("N")));
            AndroidStandIn.Phone.Install(typeof(AndroidRadioRegistrar).Assembly);
            UseRadioType(radioType);

            // Virtual selects FakeBlePlatform and ChoiceConnect selects PlatformAndroid, with the
            // same radio name and port in both rows.
            Assert.IsType(platform, new AndroidRadioRegistrar().BuildRadioSettings("MC3 Simulator", "Fake01").Platform);
        }

        [Fact]
        public async Task VirtualRadioReadsTheAppsSimulatorConfiguration()
        {
            Environment.SetEnvironmentVariable("ANDROID_DATA_ROOT", Path.Combine(Path.GetTempPath(), "radio-app-tests-" + Guid.NewGuid().ToString("N")));
            AndroidStandIn.Phone.Install(typeof(AndroidRadioRegistrar).Assembly);
            UseRadioType(RadioType.Virtual);
            var registrar = new AndroidRadioRegistrar();
            try
            {
                // The asserts after this call expect registering to have written the simulator
                // file and made this radio the one Toolbelt returns.
                var radio = registrar.RegisterRadio(registrar.BuildRadioSettings("MC3 Simulator", "Fake01"));

                Assert.True(File.Exists(registrar.Simulator));
                Assert.Same(radio, Toolbelt.GetRadio<IChoiceConnectRadio>());
                Assert.True(registrar.GPSDataAvailable);
                // The six readings the app's simulator configuration yields, in ascending order.
                Assert.Equal(new uint[] { 1012, 1085, 2015, 3009, 3090, 98765 }, await ReadAll(radio, 6));
            }
            finally
            {
                Toolbelt.DeregisterRadio<IChoiceConnectRadio>();
                Toolbelt.GPSRadio = null;
            }
        }
    }

    /// <summary>The app's licence flags, fed by the licence the server gave the device.</summary>
    public class LicenseCheckTests
    {
        /// <summary>An interface answered by the given functions, by method name.</summary>
        public class Answering<T> : DispatchProxy where T : class
        {
            /// <summary>
            /// Set once by With; a member with no entry throws KeyNotFoundException when called.
            /// </summary>
            private Dictionary<string, Func<object>> m_Answers;
            /// <summary>
            /// Each call's member name in call order, so tests can count calls such as server round
            /// trips.
            /// </summary>
            public List<string> Calls { get; } = new List<string>();

            public static T With(Dictionary<string, Func<object>> answers, out Answering<T> proxy)
            {
                // DispatchProxy builds a type that derives from Answering<T> and implements T, so
                // the same object is cast through object to reach its answers.
                T instance = DispatchProxy.Create<T, Answering<T>>();
                proxy = (Answering<T>)(object)instance;
                proxy.m_Answers = answers;
                return instance;
            }

            protected override object Invoke(MethodInfo targetMethod, object[] args)
            {
                // Property getters arrive under accessor names such as get_EndpointList, which is
                // why answers use those keys.
                Calls.Add(targetMethod.Name);
                return m_Answers[targetMethod.Name]();
            }
        }

        /// <summary>
        /// Registers the device's token helper and the server as the licence check asks them: the
        /// licence the device holds is the one <paramref name="licence"/> gives at the time (none while null).
        /// </summary>
        internal static void RegisterLicence(Func<string> licence)
        {
            // licence is called on every member call, so a later change to what it returns is seen
            // by later checks.
            SimpleIoc.Default.Register(() => Answering<IAuthTokenHelper>.With(new Dictionary<string, Func<object>>
            {
                ["GetLicense"] = () => licence(),
                ["CheckAndSetLicenceAvailability"] = () => licence() != null,
            }, out _));
            SimpleIoc.Default.Register(() => Answering<IServerCommunicationController>.With(new Dictionary<string, Func<object>>
            {
                ["InitializeLicenseInformation"] = () => Task.FromResult(licence() != null),
            }, out _));
        }

        /// <summary>
        /// The server answers InitializeLicenseInformation with the given result, and calls shows
        /// how often it was asked.
        /// </summary>
        private static IServerCommunicationController Server(bool answers, out Answering<IServerCommunicationController> calls)
        {
            return Answering<IServerCommunicationController>.With(new Dictionary<string, Func<object>>
            {
                ["InitializeLicenseInformation"] = () => Task.FromResult(answers),
            }, out calls);
        }

        [Theory]
        [InlineData("DriveByPlus", true, true, true, false)]
        [InlineData("DriveBy", true, true, false, false)]
        [InlineData("WalkBy", true, false, false, false)]
        [InlineData("Optical", true, false, false, true)]
        [InlineData(null, false, false, false, false)]
        public async Task FlagsFollowTheLicenceTheServerGave(string licence, bool fromServer, bool driveBy, bool activeRead, bool optical)
        {
            // Only GetLicense is answered, so SetLicenseStatus must call no other token helper
            // member.
            var tokens = Answering<IAuthTokenHelper>.With(new Dictionary<string, Func<object>> { ["GetLicense"] = () => licence }, out _);
            var check = new LicenseCheck();

            await check.SetLicenseStatus(tokens, Server(fromServer, out _));

            // DriveByPlus sets drive-by and active read, DriveBy sets only drive-by, WalkBy sets
            // neither and Optical sets only optical. With no licence the server answers false and
            // every flag stays false.
            Assert.Equal((fromServer, driveBy, activeRead, optical), (check.LicenseCommunicationCheck, check.DriveByCheck, check.ActiveReadCheck, check.OpticalCheck));
        }

        [Theory]
        [InlineData(true, true, false, true, 0)]
        [InlineData(false, true, true, true, 1)]
        [InlineData(false, false, true, false, 1)]
        [InlineData(false, true, false, false, 1)]
        public async Task AnExpiredLicenceIsAskedForAgainFromTheServer(bool available, bool serverAnswers, bool availableAfter, bool passes, int serverCalls)
        {
            // CheckAndSetLicenceAvailability answers available first and availableAfter second; a
            // third call would empty the queue and throw.
            var answers = new Queue<bool>(new[] { available, availableAfter });
            var tokens = Answering<IAuthTokenHelper>.With(new Dictionary<string, Func<object>>
            {
                ["CheckAndSetLicenceAvailability"] = () => answers.Dequeue(),
                ["GetLicense"] = () => availableAfter ? "DriveBy" : null,
            }, out _);

            // Flags set from an earlier licence follow the licence the device holds after the check.
            var check = new LicenseCheck { DriveByCheck = true };

            // When the held licence is available, the check passes with no server call. Otherwise
            // the server is asked once, and the check passes only if the server answers and the
            // licence is available afterwards.
            bool passed = await check.ExpirationCheck(tokens, Server(serverAnswers, out var server));

            Assert.Equal(passes, passed);
            Assert.Equal(serverCalls, server.Calls.Count);
            // DriveByCheck, set true beforehand, must end as available || availableAfter: kept
            // when the held licence passes, and otherwise following the licence held after the
            // server call.
            Assert.Equal(available || availableAfter, check.DriveByCheck);
        }
    }

    /// <summary>The app's radio manager, wired as FieldApplication wires it, reading from the simulator.</summary>
    [Collection("RadioProcessState")]
    public class RadioManagerTests : IDisposable
    {
        /// <summary>
        /// Opened empty in this instance's fresh data folder and closed in Dispose.
        /// </summary>
        private readonly SqliteDatabaseManager m_Database;
        private readonly IRepository m_Repository;

        public RadioManagerTests()
        {
            Environment.SetEnvironmentVariable("ANDROID_DATA_ROOT", Path.Combine(Path.GetTempPath(), "radio-manager-tests-" + Guid.NewGuid().ToString("N")));
            AndroidStandIn.Phone.Install(typeof(AndroidRadioRegistrar).Assembly);
            var osSettings = new AndroidSettings();
            // A virtual radio named MC3 Simulator on Fake01, the same simulator RadioAppTests
            // reads.
            var appSettings = new AppSettings(new AndroidSecureSettings())
            {
                ChoiceConnectRadioType = RadioType.Virtual.ToString(),
                ChoiceConnectRadioName = "MC3 Simulator",
                ChoiceConnectRadioPort = "Fake01",
            };
            var logger = new FileLogger(new DefaultLogFormatter(), osSettings, new AndroidSystemIO(), appSettings);
            logger.Initialize();
            Logger.Initialize(logger);
            Xamarin.Forms.Device.PlatformServices = DispatchProxy.Create<Xamarin.Forms.Internals.IPlatformServices, CoreTests.AndroidPlatformProxy>();
            m_Database = EmptyDatabase.Open(osSettings, new AndroidSystemIO());
            m_Repository = new DataRepository(m_Database, appSettings);

            // Reset clears registrations left by earlier tests in the process before the app's
            // radio services go in.
            SimpleIoc.Default.Reset();
            SimpleIoc.Default.Register<IRadioRegistrar>(() => new AndroidRadioRegistrar());
            SimpleIoc.Default.Register<IGeolocator>(() => new Geolocator());
            SimpleIoc.Default.Register<IAppSettings>(() => appSettings);
            SimpleIoc.Default.Register<ICurrentLocationManager, CurrentLocationManager>();
            // Registered as IRepository, the declared type of the field the factory returns.
            SimpleIoc.Default.Register(() => m_Repository);
            SimpleIoc.Default.Register<ILicenseCheck, LicenseCheck>();
            // The token helper and the server answer from m_Licence, which stays null until
            // GiveLicence sets it.
            LicenseCheckTests.RegisterLicence(() => m_Licence);
            SimpleIoc.Default.Register<IRadioManager, RadioManager>();
            SimpleIoc.Default.Register<ICurrentModelManager, CurrentModelManager>();
            SimpleIoc.Default.Register<IDriveByState, DriveByState>();
        }

        public void Dispose()
        {
            // Disconnects synchronously, since Dispose cannot await, before deregistering the
            // radios and resetting the container.
            var radio = SimpleIoc.Default.GetInstance<IRadioManager>().ChoiceConnectRadio;
            radio?.Disconnect().Wait();
            Toolbelt.DeregisterRadio<IChoiceConnectRadio>();
            Toolbelt.GPSRadio = null;
            m_Database.Close();
            Logger.Default?.CloseStream();
            Logger.Initialize(null);
            SimpleIoc.Default.Reset();
        }

        // The licence the device holds, as its token helper and the server give it.
        private string m_Licence;

        /// <summary>
        /// Sets the held licence and reruns SetLicenseStatus on the container's LicenseCheck, so
        /// its flags match the new licence before the radio starts.
        /// </summary>
        private Task GiveLicence(string licence)
        {
            m_Licence = licence;
            return SimpleIoc.Default.GetInstance<ILicenseCheck>().SetLicenseStatus(SimpleIoc.Default.GetInstance<IAuthTokenHelper>(), SimpleIoc.Default.GetInstance<IServerCommunicationController>());
        }

        /// <summary>
        /// Polls every 20 ms for up to 10 seconds, with no failure on timeout.
        /// </summary>
        private static void WaitFor(Func<bool> condition)
        {
            var deadline = DateTime.UtcNow.AddSeconds(10);
            while (!condition() && DateTime.UtcNow < deadline)
            {
                Thread.Sleep(20);
            }
        }

        [Fact]
        public async Task BubbleUpFromTheSimulatorArrivesAsTheAppsEndpointRead()
        {
            var manager = SimpleIoc.Default.GetInstance<IRadioManager>();
            var reads = new ConcurrentQueue<SaveEndpointReadResult>();
            var stopped = new ConcurrentQueue<List<MeterSessionInfoProxy>>();
            // Both handlers are attached before the radio starts, so no event is missed.
            manager.EndpointRead += (s, e) => reads.Enqueue(e);
            manager.RadioReadStopped += (s, e) => stopped.Enqueue(e);

            Assert.True(await manager.ExecuteAsync(RadioCommandMode.ReadAny));
            // Waits for endpoint 3100001, whose reading is expected to be 1012, then cancels.
            WaitFor(() => reads.Any(r => r.EndpointRead.EndpointId == 3100001));
            await manager.RequestCancelAsync();
            WaitFor(() => stopped.Count > 0);

            var read = reads.First(r => r.EndpointRead.EndpointId == 3100001);
            Assert.Equal(1012u, ((ISupportConsumption)read.EndpointRead).Reading.Read);
            // No meter session info was given to the manager in this test, and MSIUpdated must
            // stay false.
            Assert.False(read.MSIUpdated);
            // A requested cancel leaves the manager stopped with ReadUserCanceled set, and
            // RadioReadStopped is raised exactly once.
            Assert.Equal((RadioState.Stopped, true), (manager.State, manager.ReadUserCanceled));
            Assert.Single(stopped);
        }

        // The session's advanced AMR request goes to the endpoint as a two-way request only with the
        // drive-by plus licence; without it no answer reaches the app.
        [Theory]
        [InlineData("DriveByPlus", true)]
        [InlineData("DriveBy", false)]
        public async Task AdvancedAmrRequestIsAnsweredByTheEndpoint(string licence, bool sent)
        {
            await GiveLicence(licence);
            var now = DateTime.UtcNow;
            var session = new MeterSession { RouteId = "R1", MeterId = "M1", EndpointId = 3100002 };
            m_Repository.InsertMeterSession(session);
            var request = new MeterSessionAdvancedAMR
            {
                RouteId = "R1", MeterSessionId = session.Id, AssociatedEndpointId = 3100002, SequenceNumber = 1,
                RequestType = AdvancedAMRRequestTypes.TwentyFourHourlyReads, ResponseCommandType = AdvancedAMRCommandIdType.NoResponse,
                RequestedDateTimeTicks = new DateTime(now.Year, now.Month, now.Day, now.Hour, 0, 0).Ticks.ToString(),
            };
            m_Repository.InsertMeterSessionAdvancedAMR(request);
            var manager = SimpleIoc.Default.GetInstance<IRadioManager>();
            var answers = new ConcurrentQueue<RadioRead>();
            manager.RadioReadReceived += (s, e) => answers.Enqueue(e);

            // The session's meter info is handed to the manager before the read starts and must be
            // accepted.
            Assert.True(manager.ProcessMSIFromBuffer(new MeterSessionInfoProxy
            {
                MeterSessionId = session.Id, EndpointId = 3100002, MeterCategory = MeterCategoryType.Water,
            }));
            Assert.True(await manager.ExecuteAsync(RadioCommandMode.ReadAny));
            // Waits until endpoint 3100010 is heard, or 10 seconds pass, then cancels.
            WaitFor(() => answers.Any(a => a.Endpoint.EndpointId == 3100010));
            await manager.RequestCancelAsync();

            var answer = answers.SingleOrDefault(a => a.TwoWayResponse is TwentyFourHourly100WResponse);
            Assert.Equal(sent, answer != null);
            // The answer's request carries request.Id as its tag, which ties it back to the stored
            // request.
            Assert.Equal(sent ? request.Id : null, answer?.TwoWayResponse.Request.Tag);
        }

        // The radio helper's guards before the radio starts, each passed only when the user overrides it.
        [Theory]
        [InlineData(true, true, true, 2)]
        [InlineData(true, false, false, 1)]
        [InlineData(false, false, false, 1)]
        public async Task RadioHelperStartsTheRadioOnlyPastItsChecks(bool brokenRadioMode, bool userOverrides, bool starts, int prompts)
        {
            var appSettings = SimpleIoc.Default.GetInstance<IAppSettings>();
            // Set on the same settings the radio helper resolves from the container.
            appSettings.BrokenRadioModeEnabled = brokenRadioMode;
            var user = LicenseCheckTests.Answering<IDialogs>.With(new Dictionary<string, Func<object>>
            {
                ["ConfirmAsync"] = () => Task.FromResult(userOverrides),
            }, out var dialogs);
            // IDialogs and IRadioHelper are registered only here, so the helper is built with the
            // recording dialogs.
            SimpleIoc.Default.Register(() => user);
            SimpleIoc.Default.Register<IRadioHelper, RadioHelper>();

            // With broken mode and an override, the radio starts after two prompts and broken mode
            // is turned off. With broken mode and no override, it stops at one prompt and the mode
            // stays on. Without broken mode, one prompt is still raised and refused, so the radio
            // stays off.
            Assert.Equal(starts, await SimpleIoc.Default.GetInstance<IRadioHelper>().StartRadio(RadioCommandMode.ReadAny));
            Assert.Equal(starts, SimpleIoc.Default.GetInstance<IRadioManager>().IsInRunningState);
            Assert.Equal(prompts, dialogs.Calls.Count);
            Assert.Equal(brokenRadioMode && !userOverrides, appSettings.BrokenRadioModeEnabled);
            // Cancelled so the next test starts with a stopped radio.
            await SimpleIoc.Default.GetInstance<IRadioManager>().RequestCancelAsync();
        }

        [Theory]
        [InlineData("DriveBy", RadioCommandMode.Continuous, true)]
        [InlineData("WalkBy", RadioCommandMode.Continuous, false)]
        [InlineData("DriveBy", RadioCommandMode.ActiveReadEndpoints, false)]
        public async Task ModeStartsOnlyWithItsLicence(string licence, RadioCommandMode mode, bool starts)
        {
            // DriveBy allows continuous drive-by but not active reads, which need DriveByPlus as
            // FlagsFollowTheLicenceTheServerGave shows; WalkBy allows neither.
            await GiveLicence(licence);
            var manager = SimpleIoc.Default.GetInstance<IRadioManager>();

            Assert.Equal(starts, await manager.ExecuteAsync(mode));
            Assert.Equal(starts, manager.IsInRunningState);
            // Only a continuous read that started moves the drive-by state to started; every other
            // row expects it stopped.
            Assert.Equal(starts && mode == RadioCommandMode.Continuous ? DriveByModeState.DriveByStarted : DriveByModeState.DriveByStopped,
                SimpleIoc.Default.GetInstance<IDriveByState>().CurrentDrivebyState);
            await manager.RequestCancelAsync();
        }
    }
}

