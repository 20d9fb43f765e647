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
using Galrivan.Mobile.Field.Common.CoreApplication.Auth;
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Optical;
using Galrivan.Mobile.Field.Common.CoreApplication.Services.Dialogs;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Galrivan.Mobile.Field.Droid;
using Galrivan.Stubs.OpticalService;
using Galrivan.Stubs.Wand;
using Xunit;

namespace Galrivan.Tests
{
    /// <summary>
    /// Optical probe reads through the optical reading service and the Droid head's binding to the
    /// optical service (the stand-in program, its meter from PHONE_OPTICAL_METER), and wand reads from
    /// the reading screen over the Bluetooth socket (the stand-in wand, PHONE_WAND), on the app's
    /// SQLite database.
    /// </summary>
    [Collection("PhoneDataFolder")]
    public class OpticalAndWandTests : IDisposable
    {
        private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "optical-wand-tests-" + Guid.NewGuid().ToString("N"));
        private readonly SqliteDatabaseManager m_Database;
        private readonly DataRepository m_Repository;
        private readonly AppSettings m_AppSettings;
        private readonly AndroidSettings m_OSSettings;
        private readonly CurrentModelManager m_Manager;
        private readonly IDialogs m_Dialogs;
        private readonly Dialogs m_Shown;

        public OpticalAndWandTests()
        {
            Environment.SetEnvironmentVariable("ANDROID_DATA_ROOT", m_Dir);
            AndroidStandIn.Phone.Install(typeof(AndroidSecureSettings).Assembly);
            AndroidStandIn.Phone.Programs[OpticalProbeService.PackageName] = typeof(OpticalProbeService).Assembly;
            m_OSSettings = new AndroidSettings();
            var systemIO = new AndroidSystemIO();
            m_AppSettings = new AppSettings(new AndroidSecureSettings()) { DeviceId = "device-1", UserName = "jsmith" };
            var logger = new FileLogger(new DefaultLogFormatter(), m_OSSettings, systemIO, m_AppSettings);
            logger.Initialize();
            Logger.Initialize(logger);
            Xamarin.Forms.Device.PlatformServices = DispatchProxy.Create<Xamarin.Forms.Internals.IPlatformServices, CoreTests.AndroidPlatformProxy>();

            m_Database = EmptyDatabase.Open(m_OSSettings, systemIO);
            m_Repository = new DataRepository(m_Database, m_AppSettings);
            m_Manager = new CurrentModelManager(m_Repository, m_AppSettings);
            m_Dialogs = DispatchProxy.Create<IDialogs, Dialogs>();
            m_Shown = (Dialogs)(object)m_Dialogs;
            SimpleIoc.Default.Reset();
            SimpleIoc.Default.Register<IRepository>(() => m_Repository);
            SimpleIoc.Default.Register<IAppSettings>(() => m_AppSettings);
            SimpleIoc.Default.Register<ICurrentModelManager>(() => m_Manager);
            SimpleIoc.Default.Register<IMeterSessionHelper>(() => Helper());
            SimpleIoc.Default.Register<IBluetooth>(() => new Galrivan.Mobile.Field.Droid.Platform.Bluetooth());
            SimpleIoc.Default.Register<IBluetoothSocket>(() => new BluetoothSocket());
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("PHONE_OPTICAL_METER", null);
            Environment.SetEnvironmentVariable("PHONE_WAND", null);
            PhoneWand.Install();
            AndroidStandIn.Phone.Programs.Remove(OpticalProbeService.PackageName);
            SimpleIoc.Default.Reset();
            m_Database.Close();
            Logger.Default.CloseStream();
        }

        // Job: Read Optical without the optical licence (the licence stand-in always refuses) shows
        // the refusal and reads nothing.
        [Fact]
        public async Task WithoutTheOpticalLicenceTheProbeIsNotUsed()
        {
            var session = await OpenAsync(ReadMethod.Optical, "E7100231");

            var result = await Service(new LicenseCheck()).ReadOpticalMeter();

            Assert.Equal(OpticalReadingReturnType.Cancelled, result);
            Assert.Equal(new[] { "The optical probe is not licensed on this device." }, m_Shown.Alerts);
            Assert.Empty(m_Shown.Progress.Messages);
            Assert.Equal(ReadCodeType.Missed, m_Repository.GetMeterSession(session.Id).ReadCode);
        }

        // Job: behind the licence, the probe reads the meter it is held to: the optical read record
        // gets the return codes and what the meter answered, the session its reading, and the
        // route's HHF file the meter's record with the reading formatted to the session's dials.
        [Fact]
        public async Task AProbeReadFillsTheOpticalReadAndTheMeterSession()
        {
            var session = await OpenAsync(ReadMethod.Optical, "E7100231");
            HoldProbeTo("DeviceID=E7100231", "TIM=SENTINEL", "Password=0000", "Readings=45213,1207");

            var result = await ReadOpticalAsync();

            Assert.Equal(OpticalReadingReturnType.Success, result);
            var read = m_Repository.GetOpticalReadsByMeterSessionId(session.Id).Single();
            Assert.Equal(("00", "00", "E7100231", "SENTINEL", 2, 0L, 1), (read.ErrorCode, read.OpenReturnCode, read.OutputDeviceId, read.TIMNameReturned, read.NumberOfChannelsReturned, read.IDRDataOffset, read.OpticalProbeAttempts));
            var stored = m_Repository.GetMeterSession(session.Id);
            Assert.Equal((ReadCodeType.Optical, "045213", "0000045213", "device-1", 1), (stored.ReadCode, stored.MeterValue, stored.RawRead, stored.DataCollectorID, stored.ReadAttempts));
            Assert.Contains("C,1,045213\r\nC,2,1207", File.ReadAllText(Path.Combine(m_OSSettings.DataPath, "Optical", session.RouteId + ".hhf")));
            Assert.Equal("Info - Read 045213", m_Shown.Progress.Messages.First());
        }

        // Rule: a probe error comes back as its code, shown as its message: no probe at the meter,
        // a password the meter refuses, a device id that is not the expected one; nothing is read.
        [Theory]
        [InlineData(null, "01")]
        [InlineData("Password=1111", "03")]
        [InlineData("DeviceID=E7100999", "04")]
        public async Task AProbeErrorIsShownAsItsMessage(string wrong, string code)
        {
            var session = await OpenAsync(ReadMethod.Optical, "E7100231");
            if (wrong != null)
            {
                var meter = new List<string> { "DeviceID=E7100231", "TIM=SENTINEL", "Password=0000", "Readings=45213" };
                meter.RemoveAll(line => line.Split('=')[0] == wrong.Split('=')[0]);
                meter.Add(wrong);
                HoldProbeTo(meter.ToArray());
            }

            var result = await ReadOpticalAsync();

            Assert.Equal(OpticalReadingReturnType.Failure, result);
            Assert.Equal("Error - Optical probe error " + code + "(Code: " + code + ")", m_Shown.Progress.Messages.First());
            Assert.Equal(code, m_Repository.GetOpticalReadsByMeterSessionId(session.Id).Single().ErrorCode);
            Assert.Equal(ReadCodeType.Missed, m_Repository.GetMeterSession(session.Id).ReadCode);
        }

        // Job: Read Wand saves the reading of the register the wand is held to for the meter shown,
        // with the wand's corruption indicator; a digit the wand could not read is a read digit
        // error.
        [Theory]
        [InlineData("40112233,004123", "004123", 0)]
        [InlineData("40112233,0041?3", "0041?3", 2)]
        [InlineData("4011?233,004123", "004123", 1)]
        public async Task AWandReadIsSavedForTheMeterShown(string wand, string meterValue, int corruption)
        {
            var session = await OpenAsync(ReadMethod.ScannedRemote, "40112233");
            HoldWandTo(wand);

            await Screen().ReadWandAsync();

            var stored = m_Repository.GetMeterSession(session.Id);
            Assert.Equal((ReadCodeType.Wand, meterValue, corruption, (string)null), (stored.ReadCode, stored.MeterValue, stored.WandCorruptionInd, stored.ChangedWandDeviceId));
            Assert.Empty(m_Shown.Alerts);
        }

        // Rule: a wand read of another device id is refused and counted as a bad read; read again
        // after that failure, where the data collector allows it, it is saved with the wand's
        // device id; without a wand nothing is read.
        [Theory]
        [InlineData("40119999,004123", 1, ReadCodeType.Missed, null, "The wand read device 40119999, not this meter's 40112233. Read the meter again.")]
        [InlineData("40119999,004123", 2, ReadCodeType.Wand, "40119999", "The wand read device 40119999, not this meter's 40112233. Read the meter again.")]
        [InlineData(null, 1, ReadCodeType.Missed, null, "The wand did not give a reading (unkown).")]
        public async Task AWrongDeviceIdIsSavedOnlyAfterAFailedRead(string wand, int reads, ReadCodeType readCode, string changedDeviceId, string alert)
        {
            var session = await OpenAsync(ReadMethod.ScannedRemote, "40112233");
            HoldWandTo(wand);
            var screen = Screen();

            for (int i = 0; i < reads; i++)
            {
                await screen.ReadWandAsync();
            }

            var stored = m_Repository.GetMeterSession(session.Id);
            Assert.Equal((readCode, changedDeviceId), (stored.ReadCode, stored.ChangedWandDeviceId));
            Assert.Equal(new[] { alert }, m_Shown.Alerts);
        }

        private OpticalReadingService Service(LicenseCheck licence)
        {
            return new OpticalReadingService(m_Repository, m_Manager, m_AppSettings, m_OSSettings, m_Dialogs, licence, Helper(), new OpticalService());
        }

        /// <summary>
        /// The read behind the licence check (its flag set here), the phone's main loop running
        /// while the optical service is bound.
        /// </summary>
        private async Task<OpticalReadingReturnType> ReadOpticalAsync()
        {
            Task<OpticalReadingReturnType> read = Service(new LicenseCheck { OpticalCheck = true }).ReadOpticalMeter();
            while (!read.IsCompleted)
            {
                AndroidStandIn.MainLoop.RunFor(20);
            }
            return await read;
        }

        private MeterSessionHelper Helper()
        {
            return new MeterSessionHelper(m_Repository, m_AppSettings, DispatchProxy.Create<IRouteStatisticsManager, CoreTests.DefaultsProxy>());
        }

        private void HoldProbeTo(params string[] meter)
        {
            string file = Path.Combine(m_Dir, "meter.txt");
            File.WriteAllLines(file, meter);
            Environment.SetEnvironmentVariable("PHONE_OPTICAL_METER", file);
        }

        private static void HoldWandTo(string wand)
        {
            Environment.SetEnvironmentVariable("PHONE_WAND", wand);
            PhoneWand.Install();
        }

        private RouteDetailViewModel Screen()
        {
            return new RouteDetailViewModel(DispatchProxy.Create<IMobileNavigationService, CoreTests.DefaultsProxy>(), m_Repository, m_Manager, m_AppSettings,
                Proxy<ITelemetryManager>(), Proxy<IDriveByState>(), Proxy<IServerCommunicationController>(), m_Dialogs, Proxy<IRadioManager>(), Proxy<IRadioHelper>(),
                Proxy<ICurrentLocationManager>(), new ViewControlFactory(), Proxy<IAuthTokenHelper>(), Proxy<ILicenseCheck>(), Proxy<IRadioRegistrar>());
        }

        private static T Proxy<T>() => DispatchProxy.Create<T, CoreTests.DefaultsProxy>();

        /// <summary>
        /// A route with one meter read the given way, its optical read record, a data collector with
        /// the Bluetooth wand that allows a wand's device id mismatch after a failure; the meter is
        /// the current one.
        /// </summary>
        private async Task<MeterSession> OpenAsync(ReadMethod method, string deviceId)
        {
            m_Repository.Insert(new DataCollector { BlueToothWandEnabled = true });
            m_Repository.Insert(new HandheldParameters { ParameterName = DataCollectorParameterNames.WandReads_AllowDeviceIDMismatchAfterFailure, ParameterValue = "True" });
            var route = new Route { DisplayId = "R4", FileId = "F" };
            route.RouteId = route.Id;
            m_Repository.Insert(route);
            var customer = new Customer { RouteId = route.Id, FullName = "Ida Rhodes", SequenceNumber = 1 };
            m_Repository.Insert(customer);
            var meter = new Meter { RouteId = route.Id, CustomerId = customer.Id, MeterNumber = "M-1", GalrivanSequenceNumber = 1 };
            m_Repository.InsertMeter(meter);
            var session = new MeterSession { RouteId = route.Id, MeterId = meter.Id, ReadCode = ReadCodeType.Missed, SequenceNumber = 1, ReadMethod = method, NumberDials = 6, DeviceID = deviceId };
            m_Repository.InsertMeterSession(session);
            m_Repository.InsertOpticalRead(new OpticalRead { RouteId = route.Id, MeterId = meter.Id, MeterSessionId = session.Id, TIMName = "SENTINEL", Password = "0000", MeterIdMismatchIndicator = 1, StatusCheckFlag = true, VisualReadFlag = true });
            m_Manager.ActiveRoutes.Add(m_Repository.GetRoutes().Single());
            await m_Manager.LoadAllItems();
            m_Manager.SetCurrentMeterSession(meter.Id);
            return session;
        }

        /// <summary>The dialogs: the alerts' messages, and the optical progress dialog.</summary>
        public class Dialogs : DispatchProxy
        {
            public List<string> Alerts { get; } = new List<string>();
            public ProgressDialog Progress { get; } = new ProgressDialog();

            protected override object Invoke(MethodInfo targetMethod, object[] args)
            {
                switch (targetMethod.Name)
                {
                    case "AlertAsync":
                        Alerts.Add((string)args[0]);
                        return Task.CompletedTask;
                    case "get_OpticalProgress":
                        return Progress;
                    default:
                        throw new NotSupportedException(targetMethod.Name);
                }
            }
        }

        /// <summary>The optical progress dialog: its messages, newest first as it shows them.</summary>
        public class ProgressDialog : IOpticalProgressDialog
        {
            public List<string> Messages { get; } = new List<string>();
            public int PercentComplete { set { } }
            public string Collecting { set { } }
            public string TimName { set { } }
            public void Show(string title) { }
            public void Update(OpticalProgressMessage message) => Messages.Insert(0, message.Message);
            public Task Finish() => Task.CompletedTask;
        }
    }
}
