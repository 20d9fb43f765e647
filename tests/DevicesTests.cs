using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Field.Common.Core.Logging;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.PerformanceTiming;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Galrivan.Mobile.Field.Common.CoreApplication.Wand;
using Galrivan.Mobile.Field.Droid;
using Galrivan.Mobile.Radio.SRead;
using Xunit;

namespace Galrivan.Tests
{
    /// <summary>
    /// The devices: the radio chosen on the settings page, and a wand reading saved for its meter
    /// session through the meter session helper, on the app's SQLite database.
    /// </summary>
    public class DevicesTests : IDisposable
    {
        /// <summary>
        /// A folder unique to this test instance (a Guid in "N" form), so the database Repository
        /// opens always starts empty and no two tests share one.
        /// </summary>
        private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "galrivan-devices-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The settings page writes the radio choice here and the radio helper reads it back;
        /// DeviceId is what the wand test expects as the session's data collector id.
        /// </summary>
        private readonly AppSettings m_AppSettings = new AppSettings(new MemorySecureSettings()) { DeviceId = "device-1", UserName = "jsmith" };
        /// <summary>
        /// Set only by Repository, which the wand test alone calls.
        /// </summary>
        private SqliteDatabaseManager m_Database;

        public void Dispose()
        {
            // Null-conditional because the radio tests never open a database.
            m_Database?.Close();
        }

        /// <summary>
        /// Answers AlertAsync with a completed task; calls collects the names of the methods
        /// invoked, so a test can tell whether an alert was shown.
        /// </summary>
        private IDialogs Dialogs(out LicenseCheckTests.Answering<IDialogs> calls)
        {
            return LicenseCheckTests.Answering<IDialogs>.With(new Dictionary<string, Func<object>>
            {
                ["AlertAsync"] = () => Task.CompletedTask,
            }, out calls);
        }

        [Fact]
        public async Task TheRadioChosenInSettingsLetsTheRadioStart()
        {
            var dialogs = Dialogs(out var calls);
            var page = new SettingsViewModel(null, DispatchProxy.Create<ITelemetryManager, CoreTests.DefaultsProxy>(), dialogs, m_AppSettings)
            {
                ChoiceConnectRadioType = RadioType.Virtual.ToString(),
                ChoiceConnectRadioName = "MC3 Simulator",
                ChoiceConnectRadioPort = "Fake01",
            };
            // Saving writes the chosen type, name and port into m_AppSettings, the only link to
            // the helper below.
            page.SaveCommand.Execute(null);

            var helper = new RadioHelper(DispatchProxy.Create<IRadioManager, CoreTests.DefaultsProxy>(), m_AppSettings, dialogs,
                DispatchProxy.Create<ICurrentModelManager, CoreTests.DefaultsProxy>(), DispatchProxy.Create<ILicenseCheck, CoreTests.DefaultsProxy>());
            // A complete choice counts as configured, and neither the save nor the check shows an
            // alert.
            Assert.True(await helper.IsRadioConfigured());
            Assert.Empty(calls.Calls);
            // A new page reads the choice back from the same settings, with the type kept as the
            // enum's name.
            var shown = new SettingsViewModel(null, DispatchProxy.Create<ITelemetryManager, CoreTests.DefaultsProxy>(), dialogs, m_AppSettings);
            Assert.Equal(("Virtual", "MC3 Simulator", "Fake01"), (shown.ChoiceConnectRadioType, shown.ChoiceConnectRadioName, shown.ChoiceConnectRadioPort));
        }

        /// <summary>
        /// A missing name or port, null or empty, makes the choice incomplete; the type is left
        /// unset here.
        /// </summary>
        [Theory]
        [InlineData(null, null)]
        [InlineData("MC3 Simulator", "")]
        [InlineData("", "Fake01")]
        public async Task ARadioWithoutNameOrPortIsRefused(string name, string port)
        {
            var dialogs = Dialogs(out var calls);
            var page = new SettingsViewModel(null, DispatchProxy.Create<ITelemetryManager, CoreTests.DefaultsProxy>(), dialogs, m_AppSettings)
            {
                ChoiceConnectRadioName = name,
                ChoiceConnectRadioPort = port,
            };
            page.SaveCommand.Execute(null);

            var helper = new RadioHelper(DispatchProxy.Create<IRadioManager, CoreTests.DefaultsProxy>(), m_AppSettings, dialogs,
                DispatchProxy.Create<ICurrentModelManager, CoreTests.DefaultsProxy>(), DispatchProxy.Create<ILicenseCheck, CoreTests.DefaultsProxy>());
            Assert.False(await helper.IsRadioConfigured());
            Assert.Equal(new[] { "AlertAsync" }, calls.Calls);
        }

        /// <summary>
        /// A wand reading is stored for its session as a wand read: the raw read padded to ten
        /// digits, the formatted reading as the meter value, the corruption indicator (the device
        /// id's digit error before the reading's) and the wand's device id only on a mismatch.
        /// </summary>
        [Theory]
        [InlineData(false, false, false, 0, "")]
        [InlineData(true, false, false, 1, "")]
        [InlineData(false, true, false, 2, "")]
        [InlineData(true, true, true, 1, "W-77")]
        public void AWandReadingIsSavedForItsMeterSession(bool idDigitError, bool readDigitError, bool mismatch, int corruption, string changedDeviceId)
        {
            var repository = Repository();
            var session = AddSession(repository);
            // The four-digit raw read "1234" is expected back as "0000001234", padded with six
            // zeros to ten digits; the formatted reading becomes the meter value unchanged.
            var reading = new WandReading("W-77", "1234", idDigitError, readDigitError) { FormattedReading = "001234" };

            IMeterSessionHelper helper = new MeterSessionHelper(repository, m_AppSettings, DispatchProxy.Create<IRouteStatisticsManager, CoreTests.DefaultsProxy>());
            helper.SaveWandReading(mismatch, reading, true, session);

            var stored = repository.GetMeterSession(session.Id);
            // Corruption: the id digit error alone gives 1, the read digit error alone 2, both
            // give 1 because the id's error comes first; the read code changes from Missed to
            // Wand, one attempt is counted and the collector id comes from DeviceId.
            Assert.Equal((ReadCodeType.Wand, "0000001234", "001234", corruption, changedDeviceId ?? "", 1, "device-1"),
                (stored.ReadCode, stored.RawRead, stored.MeterValue, (int)stored.WandCorruptionInd, stored.ChangedWandDeviceId ?? "", stored.ReadAttempts, stored.DataCollectorID));
        }

        private DataRepository Repository()
        {
            var osSettings = new DirOSSettings(m_Dir);
            // Logger.Default is process-wide, so only the first test that finds it unset creates
            // it; its logs go to the temp folder, not m_Dir.
            if (Logger.Default == null)
            {
                var logger = new FileLogger(new DefaultLogFormatter(), new DirOSSettings(Path.GetTempPath()), new AndroidSystemIO(), m_AppSettings);
                logger.Initialize();
                Logger.Initialize(logger);
            }
            // Timing and Xamarin.Forms platform services are installed on every call, replacing
            // any left by earlier tests.
            PerformanceTimingManager.Initialize(new GalrivanPerformanceTimingManager());
            Xamarin.Forms.Device.PlatformServices = DispatchProxy.Create<Xamarin.Forms.Internals.IPlatformServices, CoreTests.AndroidPlatformProxy>();
            // Kept in m_Database so Dispose can close it.
            m_Database = EmptyDatabase.Open(osSettings, new AndroidSystemIO());
            return new DataRepository(m_Database, m_AppSettings);
        }

        private static MeterSession AddSession(DataRepository repository)
        {
            var route = new Route { DisplayId = "R1", FileId = "F" };
            // RouteId is copied from the route's own Id before the insert; the meter and the
            // session point to that Id.
            route.RouteId = route.Id;
            repository.Insert(route);
            var meter = new Meter { RouteId = route.Id, MeterNumber = "M-1", GalrivanSequenceNumber = 1, MeterCategory = MeterCategoryType.Water };
            repository.InsertMeter(meter);
            // Rows go in route, meter, session, so each refers to one already stored; starting as
            // Missed lets the saved wand read show in the read code.
            var session = new MeterSession { RouteId = route.Id, MeterId = meter.Id, ReadCode = ReadCodeType.Missed, SequenceNumber = 1, ReadMethod = ReadMethod.ScannedRemote, NumberDials = 6 };
            repository.InsertMeterSession(session);
            return session;
        }
    }
}
