using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Field.Common.Core.Logging;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Services.Geolocation;
using Galrivan.Mobile.Field.Droid;
using Xunit;

namespace Galrivan.Tests
{
    /// <summary>
    /// The phone's data folder is process-wide: tests that choose their own run apart from the
    /// others.
    /// </summary>
    [CollectionDefinition("PhoneDataFolder", DisableParallelization = true)]
    public class PhoneDataFolderCollection
    {
    }

    /// <summary>The core app services (settings, position, start-up) on the phone stand-in with a fresh data folder.</summary>
    [Collection("PhoneDataFolder")]
    public class CoreServicesTests
    {
        public CoreServicesTests()
        {
            // xUnit builds a new class instance for each test, so with a new Guid each test gets
            // its own empty data folder and settings.
            Environment.SetEnvironmentVariable("ANDROID_DATA_ROOT", Path.Combine(Path.GetTempPath(), "core-services-tests-" + Guid.NewGuid().ToString("N")));
            AndroidStandIn.Phone.Install(typeof(AndroidSecureSettings).Assembly);
        }

        [Fact]
        public void SettingsAreKeptInThePlatformSettingsAndRaisePropertyChanged()
        {
            // With no address stored, ServicesUrl is null and RemotePort is 0.
            var settings = new AppSettings(new AndroidSecureSettings());
            // The server address is empty until the user sets it.
            Assert.Equal(("", null, 0), (settings.ServicesUrlString, settings.ServicesUrl, settings.RemotePort));

            var changed = new List<string>();
            // The handler records property names in the order they are raised, and the assert
            // below checks that order.
            settings.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            settings.ServicesUrlString = "https://127.0.0.1:8443/fcs";
            settings.UserName = @"FIELD\jsmith";
            settings.SystemProcessingDirection = ProcessingDirection.BackToFront;
            settings.SystemMessagesLastShown = new Dictionary<string, DateTime> { ["outage"] = new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Utc) };
            settings.LastMapViewMapSpan = new Xamarin.Forms.Maps.MapSpan(new Xamarin.Forms.Maps.Position(51.5, -0.12), 0.02, 0.03);

            // Setting ServicesUrlString also raises ServicesUrl, RemotePort and
            // WebSocketUrlString, and setting UserName also raises ShortUserName. Each of the
            // other settings raises only its own name.
            Assert.Equal(new[] { "ServicesUrlString", "ServicesUrl", "RemotePort", "WebSocketUrlString", "UserName", "ShortUserName",
                "SystemProcessingDirection", "SystemMessagesLastShown", "LastMapViewMapSpan" }, changed);

            // Another instance (the app after a restart) reads them back from the platform settings.
            var restarted = new AppSettings(new AndroidSecureSettings());
            // The second instance derives port 8443 from the stored address and turns https into
            // wss. ShortUserName keeps only the part after the backslash.
            Assert.Equal((8443, "wss://127.0.0.1:8443/fcs", "jsmith", ProcessingDirection.BackToFront),
                (restarted.RemotePort, restarted.WebSocketUrlString, restarted.ShortUserName, restarted.SystemProcessingDirection));
            // The dictionary round trip keeps the stored time and its UTC kind.
            Assert.Equal(new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Utc), restarted.SystemMessagesLastShown["outage"]);
            // The map span comes back with its centre and both spans intact.
            Assert.Equal((51.5, -0.12, 0.02, 0.03), (restarted.LastMapViewMapSpan.Center.Latitude, restarted.LastMapViewMapSpan.Center.Longitude,
                restarted.LastMapViewMapSpan.LatitudeDegrees, restarted.LastMapViewMapSpan.LongitudeDegrees));

            // Clearing a value gives its default back.
            restarted.UserName = null;
            // Setting the name to null removes it from the platform settings, so a new instance
            // reads ShortUserName as null.
            Assert.Null(new AppSettings(new AndroidSecureSettings()).ShortUserName);
        }

        /// <summary>
        /// An http address with a port gives that port and ws. An https address with no port gives
        /// 443 and wss. Text that is not an address gives port 0 and an empty WebSocket address.
        /// </summary>
        [Theory]
        [InlineData("http://127.0.0.1:8080/api", 8080, "ws://127.0.0.1:8080/api")]
        [InlineData("https://127.0.0.1/api", 443, "wss://127.0.0.1/api")]
        [InlineData("not an address", 0, "")]
        public void ServerAddressesFollowTheServicesUrlSetting(string servicesUrl, int port, string webSocketUrl)
        {
            var settings = new AppSettings(new AndroidSecureSettings()) { ServicesUrlString = servicesUrl };

            Assert.Equal((port, webSocketUrl), (settings.RemotePort, settings.WebSocketUrlString));
        }

        [Fact]
        public void CurrentPositionComesFromThePhoneGpsWhileItIsOn()
        {
            var manager = new CurrentLocationManager(new Geolocator());
            Position heard = null;
            // The handler keeps the last position raised, so the test can check that the fix it
            // was given is the same object that was announced.
            manager.CurrentLocationChanged += (s, e) => heard = e.Position;

            // GPS off: no position, and a subscriber does not start it.
            Assert.Null(manager.GetCurrentPosition(TimeSpan.FromSeconds(1)));
            // With GPS off, a registered subscriber does not turn listening on. The subscriber is
            // removed again so the next part starts with none.
            manager.RegisterLocationSubscriber("map");
            Assert.False(manager.IsListening);
            manager.UnregisterLocationSubscriber("map");

            Environment.SetEnvironmentVariable("PHONE_GPS", "51.5,-0.12");
            try
            {
                // Five seconds is the largest age of fix accepted. Getting a fresh fix also raises
                // CurrentLocationChanged with that same object.
                var position = manager.GetCurrentPosition(TimeSpan.FromSeconds(5));
                Assert.Equal((51.5, -0.12), (position.Latitude, position.Longitude));
                Assert.Same(position, heard);
                // A fix younger than the age asked for is handed out again.
                Assert.Same(position, manager.GetCurrentPosition(TimeSpan.FromMinutes(1)));

                // The GPS listens while someone wants positions, and stops after the last one leaves.
                manager.RegisterLocationSubscriber("map");
                // Subscribers are counted by name. Listening continues after "map" leaves because
                // "alerts" is still registered, and stops only when the last one is removed.
                manager.RegisterLocationSubscriber("alerts");
                manager.UnregisterLocationSubscriber("map");
                Assert.True(manager.IsListening);
                manager.UnregisterLocationSubscriber("alerts");
                Assert.False(manager.IsListening);
            }
            finally
            {
                // This is cleared in finally so that later tests start with GPS off even if an
                // assert fails.
                Environment.SetEnvironmentVariable("PHONE_GPS", null);
            }
        }

        [Fact]
        public void StartUpGivesTheStaticHelpersTheirServicesAndTheLogIsWrittenToTheLogFolder()
        {
            var osSettings = new AndroidSettings();
            var systemIO = new AndroidSystemIO();
            // The level is set to Debug so the Info line below is written to the file.
            var appSettings = new AppSettings(new AndroidSecureSettings()) { LoggingLevel = (int)Galrivan.Mobile.Common.Logging.LogLevel.Debug };
            var logger = new FileLogger(new DefaultLogFormatter(), osSettings, systemIO, appSettings);
            var locations = new CurrentLocationManager(new Geolocator());
            var audio = new FakeNotificationAudio();
            var manager = new ApplicationManager(logger, null, new FakeVibrate(), audio, locations);

            // GPS is turned on before start-up, so the location manager has a fix available when
            // the app starts following the position.
            Environment.SetEnvironmentVariable("PHONE_GPS", "51.5,-0.12");
            manager.Initialize();
            // Wait blocks until start-up has finished, so its log line is written before the
            // checks below.
            manager.StartApplication().Wait();
            Logger.Default.Info("meter read");
            // The assert on audio.Played shows that this static helper plays through the audio
            // service given to the manager.
            NotificationHelper.Warning();
            // The app follows the position while it runs.
            Assert.True(locations.IsListening);
            manager.StopApplication();
            Environment.SetEnvironmentVariable("PHONE_GPS", null);

            // The log file is placed in a Logs folder under SDCardPath, under the logger's own
            // file name.
            var log = File.ReadAllText(Path.Combine(osSettings.SDCardPath, "Logs", logger.LogFileName));
            Assert.Contains("Application started", log);
            Assert.Contains("meter read", log);
            Assert.Contains("Application stopped", log);
            // StopApplication removes the app's location subscription, so the GPS stops listening.
            Assert.False(locations.IsListening);
            Assert.Equal(new[] { SoundFileType.Warning }, audio.Played);
        }

        // Rule: a log file that passes its size limit after midnight is rolled over under the day
        // it was opened on, and logging goes on in the new day's file.
        [Fact]
        public void LogRolledOverAfterMidnightKeepsItsDayAndLoggingGoesOn()
        {
            var appSettings = new AppSettings(new AndroidSecureSettings()) { LoggingLevel = (int)Galrivan.Mobile.Common.Logging.LogLevel.Debug };
            // Day drives the file name, so the test can move across midnight without changing the
            // clock.
            var logger = new DatedFileLogger(new AndroidSettings(), new AndroidSystemIO(), appSettings) { Day = "20240101" };
            logger.Initialize();
            // This line of over a million characters pushes the file past the logger's size limit,
            // so the next write rolls the file over.
            logger.Info(new string('x', 1100000));
            // Changing the day here changes LogFileName, but the file that is already full was
            // opened under the earlier day.
            logger.Day = "20240102";
            logger.Info("after midnight");
            logger.CloseStream();

            // The full file is kept under the name of the day it was opened on, with "_1" added,
            // and the next write goes into the new day's file.
            Assert.True(File.Exists(Path.Combine(logger.LogFileDirectory, "20240101_1.log")));
            Assert.Contains("after midnight", File.ReadAllText(Path.Combine(logger.LogFileDirectory, "20240102.log")));
        }

        /// <summary>The file logger on a day the test chooses.</summary>
        private class DatedFileLogger : FileLogger
        {
            public string Day;
            public DatedFileLogger(IOSSettings osSettings, Galrivan.Mobile.Common.Interfaces.ISystemIO systemIO, IAppSettings appSettings)
                : base(new DefaultLogFormatter(), osSettings, systemIO, appSettings) { }
            /// <summary>
            /// This overrides the base name, so one logger can write to files for different days in
            /// a single test.
            /// </summary>
            public override string LogFileName => Day + ".log";
        }

        private class FakeVibrate : IVibrate
        {
            /// <summary>
            /// Vibration is ignored; no test checks it.
            /// </summary>
            public void Vibrate(int milliseconds) { }
        }

        /// <summary>The platform's sounds: the ones played.</summary>
        private class FakeNotificationAudio : INotificationAudio
        {
            /// <summary>
            /// Sounds are listed in the order played.
            /// </summary>
            public List<SoundFileType> Played = new List<SoundFileType>();
            /// <summary>
            /// The alarm, notification and haptic calls all record Alert, so a Warning in Played
            /// can only come from a direct PlaySoundFile call.
            /// </summary>
            public Task PlayAlarm() => PlaySoundFile(SoundFileType.Alert);
            public Task PlayNotification() => PlaySoundFile(SoundFileType.Alert);
            public Task PlayHapticSound() => PlaySoundFile(SoundFileType.Alert);
            public Task PlaySoundFile(SoundFileType sound) { Played.Add(sound); return Task.CompletedTask; }
        }
    }
}
