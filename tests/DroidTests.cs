/*
 * Runs the Android-side code in the phone environment that AndroidStandIn provides, under a fresh
 * data folder for each test. The tests cover app start-up and navigation, per-user secure settings
 * and the RSA key store built on them, mapping a locale to a culture, D-pad keys and file write
 * streams. They also bind a radio service through an intent and drive it through its binder
 * interface. Tests that change shared state (the synchronization context, the UI culture, the
 * simulator's expected readings, temp files) put it back or remove it in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Galrivan.Mobile.Common.Enumerations;
using Android.Content;
using Android.OS;
using Galrivan.Mobile.Field.Droid;
using Galrivan.Mobile.Radio;
using Galrivan.Mobile.Radio.AndroidService;
using Galrivan.Mobile.Radio.SRead;
using Xunit;

namespace Galrivan.Tests
{
    /// <summary>The Android heads on the phone stand-in with a fresh data folder: the field app's secure settings and
    /// key store, the radio service bound from another app.</summary>
    public class DroidTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test points the data root variable at
        /// its own unique temp folder before installing the field app.
        /// </summary>
        public DroidTests()
        {
            // The "N" format gives 32 hex digits with no hyphens, so the folder name is always
            // unique.
            Environment.SetEnvironmentVariable("ANDROID_DATA_ROOT", Path.Combine(Path.GetTempPath(), "droid-tests-" + Guid.NewGuid().ToString("N")));
            AndroidStandIn.Phone.Install(typeof(AndroidSecureSettings).Assembly);
        }

        [Fact]
        public void FieldAppStartsWithTheSplashThenTheLogOnPage()
        {
            // Attaching the main loop can change this thread's synchronization context. Saving it
            // here lets the finally block restore it, so later tests on the thread don't post work
            // to the loop.
            var context = System.Threading.SynchronizationContext.Current;
            try
            {
                AndroidStandIn.MainLoop.Attach();
                // Launch returns the first activity shown, and that has to be the splash activity,
                // not MainActivity.
                var splash = AndroidStandIn.Phone.Launch(typeof(Galrivan.Mobile.Field.Droid.MainActivity).Assembly);
                Assert.IsType<InitialActivity>(splash);

                // Pumping the loop lets the splash hand over to MainActivity. The checks below
                // only hold once that hand-off has run.
                AndroidStandIn.MainLoop.RunFor(600);
                var main = Assert.IsType<Galrivan.Mobile.Field.Droid.MainActivity>(AndroidStandIn.Phone.CurrentActivity);
                // NoHistory: the splash is gone from the back stack.
                Assert.Equal(new Android.App.Activity[] { main }, AndroidStandIn.Phone.ActivityStack);
                // The app's MainPage must be a NavigationPage whose current page is the log-on
                // view.
                var page = Assert.IsType<Xamarin.Forms.NavigationPage>(main.Application.MainPage);
                Assert.IsType<Galrivan.Mobile.Field.Common.CoreApplication.Views.LogonView>(page.CurrentPage);
            }
            finally
            {
                System.Threading.SynchronizationContext.SetSynchronizationContext(context);
            }
        }

        [Fact]
        public void SecureSettingsKeepEachUsersSettingsAcrossInstancesWithKeysIgnoringCase()
        {
            // Each write uses a new instance, so the reads below prove the values persist in
            // storage and not in instance fields. "Token" and "TOKEN" hit one entry for bob, while
            // ann's "token" stays separate.
            new AndroidSecureSettings().AddOrUpdateSetting("bob", "Token", "a");
            new AndroidSecureSettings().AddOrUpdateSetting("ann", "token", "b");
            new AndroidSecureSettings().AddOrUpdateSetting("bob", "TOKEN", "c");
            new AndroidSecureSettings().AddOrUpdateSetting("bob", "Site", "7");

            var settings = new AndroidSecureSettings();
            // Bob's token is "c", the last write whatever the key's case. An unknown user gives
            // null rather than an exception.
            Assert.Equal(("c", "b", "7", null), (settings.GetSetting("bob", "token"), settings.GetSetting("ann", "Token"), settings.GetSetting("bob", "site"), settings.GetSetting("cy", "token")));

            // Removal also matches the key without regard to case, and it leaves the user's other
            // key in place.
            settings.RemoveSetting("bob", "token");
            Assert.Equal(("7", null), (settings.GetSetting("bob", "site"), settings.GetSetting("bob", "token")));
            // Removing a user's last setting removes the user's account.
            settings.RemoveSetting("bob", "site");
            // The static lookup returns a task whose result is a list. Once bob's last key is
            // gone, only ann is left under the service name.
            Assert.Equal(new[] { "ann" }, AndroidSecureSettings.FindAccountsForServiceAsync("IMA-Client").Result.ConvertAll(a => a.Username));
        }

        /// <summary>
        /// An empty user, a null user and an empty key must each throw ArgumentException on both
        /// write and read.
        /// </summary>
        [Theory]
        [InlineData("", "key")]
        [InlineData("bob", "")]
        [InlineData(null, "key")]
        public void SecureSettingsRefuseAnEmptyUserOrKey(string user, string key)
        {
            var settings = new AndroidSecureSettings();
            Assert.Throws<ArgumentException>(() => settings.AddOrUpdateSetting(user, key, "v"));
            Assert.Throws<ArgumentException>(() => settings.GetSetting(user, key));
        }

        [Fact]
        public void CryptographyDecryptsWhatItsPublicKeyEncrypted()
        {
            // Passing true lets the call succeed on a fresh folder that has no "device" key yet.
            // With false, a missing key throws, as the next test checks.
            var crypto = new AndroidCryptography(new AndroidSecureSettings());
            var publicKey = crypto.GetPublicKey(CryptographyKeyType.RSA, "device", true);
            Assert.Equal(PublicKeyType.RSABLOB, publicKey.KeyType);

            // The key arrives as a base-64 CSP blob, so the standard provider can import it and
            // encrypt as an outside sender would. PublicOnly confirms the blob holds only the
            // public part.
            var sender = new RSACryptoServiceProvider();
            sender.ImportCspBlob(Convert.FromBase64String(publicKey.Key));
            Assert.True(sender.PublicOnly);
            // Passing true selects OAEP padding, so the round trip below passes only if Decrypt
            // handles OAEP.
            byte[] cipher = sender.Encrypt(Encoding.UTF8.GetBytes("route 42"), true);

            // A new instance reads the same key back from secure settings.
            var again = new AndroidCryptography(new AndroidSecureSettings());
            Assert.Equal("route 42", Encoding.UTF8.GetString(again.Decrypt(CryptographyKeyType.RSA, "device", cipher)));
            Assert.Equal(publicKey.Key, again.GetPublicKey(CryptographyKeyType.RSA, "device", false).Key);
        }

        [Fact]
        public void CryptographyRefusesMissingKeysExistingKeysAndOtherKeyTypes()
        {
            // Every refusal throws ArgumentOutOfRangeException: a missing key for GetPublicKey
            // with false or for Decrypt, a second CreateKey with the same name, and the Undefined
            // key type.
            var crypto = new AndroidCryptography(new AndroidSecureSettings());
            Assert.Throws<ArgumentOutOfRangeException>(() => crypto.GetPublicKey(CryptographyKeyType.RSA, "none", false));
            Assert.Throws<ArgumentOutOfRangeException>(() => crypto.Decrypt(CryptographyKeyType.RSA, "none", new byte[256]));
            crypto.CreateKey(CryptographyKeyType.RSA, "once");
            Assert.Throws<ArgumentOutOfRangeException>(() => crypto.CreateKey(CryptographyKeyType.RSA, "once"));
            Assert.Throws<ArgumentOutOfRangeException>(() => crypto.CreateKey(CryptographyKeyType.Undefined, "other"));
        }

        /// <summary>
        /// Cases: Malay maps to the neutral "ms", the phone's "in" maps to "id-ID", Swiss German
        /// maps to "de-CH", and fr-CA passes through unchanged.
        /// </summary>
        [Theory]
        [InlineData("ms-MY", "ms")]
        [InlineData("in-ID", "id-ID")]
        [InlineData("gsw-CH", "de-CH")]
        [InlineData("fr-CA", "fr-CA")]
        public void LocalizeMapsThePhonesLocaleToADotnetCulture(string phoneLocale, string expected)
        {
            // The phone's locale is set only through CurrentUICulture, so it is saved here and
            // restored afterwards to keep other tests out of the test locale.
            var before = System.Globalization.CultureInfo.CurrentUICulture;
            try
            {
                System.Globalization.CultureInfo.CurrentUICulture = new System.Globalization.CultureInfo(phoneLocale);
                Assert.Equal(expected, new Localize().GetCurrentCultureInfo().Name);
            }
            finally
            {
                System.Globalization.CultureInfo.CurrentUICulture = before;
            }
        }

        [Theory]
        [InlineData(Android.Views.Keycode.DpadUp, Key.Up)]
        [InlineData(Android.Views.Keycode.DpadDown, Key.Down)]
        public void DpadKeysReachThePagesAsTheirOwnDirection(Android.Views.Keycode keycode, Key expected)
        {
            // ToIMAKey is called as a plain static method. Each D-pad direction must come out as
            // the matching Key member.
            Assert.Equal(expected, Galrivan.Mobile.Field.Droid.Extensions.AndroidKeycodeExtensions.ToIMAKey(keycode));
        }

        [Fact]
        public void SystemIOWriteStreamReplacesALongerFile()
        {
            string file = Path.Combine(Path.GetTempPath(), "droid-tests-" + Guid.NewGuid().ToString("N") + ".txt");
            // A 19-character file shows whether the stream truncates. Overwriting in place would
            // leave "R300e R100 and R200", and the assertion needs exactly "R300".
            File.WriteAllText(file, "route R100 and R200");
            try
            {
                using (var stream = new AndroidSystemIO().GetWriteStream(file))
                {
                    stream.Write(Encoding.ASCII.GetBytes("R300"), 0, 4);
                }
                Assert.Equal("R300", File.ReadAllText(file));
            }
            finally
            {
                // The file is deleted in finally, even when an assertion fails.
                File.Delete(file);
            }
        }

        [Fact]
        public void RadioServiceBoundFromAnotherAppSendsPacketsToTheClientsCallbacks()
        {
            // Installs the radio service app next to the field app from the constructor, so the
            // intent below has a service to bind to.
            AndroidStandIn.Phone.Install(typeof(SReadService).Assembly);
            // A simulator configuration on the service's SD card: the service's radio is the simulated MC3. The service
            // chooses its platform once, when MainActivity is first used (here by GetDriverVersion).
            string simulator = Path.Combine(Android.App.Application.Context.GetExternalFilesDir(null).AbsolutePath, "Simulator", "ChoiceConnectSimulator.xml");
            // File.WriteAllText does not create missing folders, so the Simulator folder is made
            // first.
            Directory.CreateDirectory(Path.GetDirectoryName(simulator));
            // The configuration defines two bubble-up readings and one 24-hourly response.
            // Endpoint 3100001's reading of 1012 is checked near the end.
            File.WriteAllText(simulator, "<ChoiceConnectSimulator SpeedFactor=\"1\"><Readings>" +
                "<Reading><BubbleUp Delay=\"10\" PacketType=\"Scm\" EndpointType=\"Endpoint40W\" EndpointId=\"3100001\" Reading=\"1012\" MsbTamper=\"0\" LsbTamper=\"0\"/></Reading>" +
                "<Reading><BubbleUp Delay=\"10\" PacketType=\"Scm_Plus\" EndpointType=\"Endpoint100W\" Subtype=\"0\" EndpointId=\"3100002\" Reading=\"1085\" MsbTamper=\"0\" LsbTamper=\"0\"/>" +
                "<TwentyFourHourly Delay=\"10\" PacketType=\"T25\" Subtype=\"0\" Seqnum=\"1\" HistoricReading=\"1080\" CountRate=\"0\" RolloverCode=\"2\" PComp=\"10000\" " +
                "IntervalData=\"2,3,1,0,0,0,0,1,4,6,5,3,2,2,3,4,5,6,4,3,2,1,1,0\"/></Reading></Readings></ChoiceConnectSimulator>");
            var connection = new Connection();
            var intent = new Intent().SetClassName("galrivan.mobile.radio.androidservice", "galrivan.mobile.radio.androidservice.service");
            // AutoCreate starts the service if it is not running. A true return only means the
            // bind was accepted.
            Assert.True(Android.App.Application.Context.BindService(intent, connection, Bind.AutoCreate));
            // RunPending delivers OnServiceConnected, and connection.Binder is null until this
            // call.
            AndroidStandIn.MainLoop.RunPending();

            // For a binder bound from another app, AsInterface yields the Proxy rather than the
            // local stub, so calls go through binder transactions.
            IAndroidService service = IAndroidServiceStub.AsInterface(connection.Binder);
            Assert.IsType<IAndroidServiceStub.Proxy>(service);
            Assert.StartsWith("Android Service version 1.0\nGalrivan Mobile Radio version", service.GetDriverVersion());

            var callbacks = new Callbacks();
            // The communication type travels as an int. The callbacks object is how packets from
            // the service reach Callbacks.Packets.
            IRadio radio = service.NewRadio((int)CommunicationType.BlueToothLowEnergy, callbacks);
            byte[] frame = ByteArrayExtensions.StringToByteArray("68 24 9a 5e cb 04 25 4d c5 1f c6 1c 3e 80 64 0b a2 8c 7e a4 83 98 a2 b0 46 33 00 19 7c 00 2e 00 28 00 08 00 3a 00");
            // The radio is not connected yet, so the single packet asserted next comes from this
            // frame. It must already be queued when InternalTest returns.
            Assert.True(radio.InternalTest(1, frame).Success());
            IPacket packet = Assert.Single(callbacks.Packets);
            Assert.Equal((69553605L, 203), (packet.GetEndpointID(), packet.GetEndpointType()));
            // The packet JSON carries the raw frame as base-64 under "dataBytes".
            Assert.Contains("\"dataBytes\":\"" + Convert.ToBase64String(frame) + "\"", packet.GetPacketJson());

            // An unknown command name comes back as a failed result whose error holds the
            // exception type and message, rather than as an exception across the binder.
            ICommandResult refused = radio.AddTwoWayCommand(1, 203, "BOGUS", 0, false);
            Assert.False(refused.Success());
            Assert.Equal("InvalidOperationException Invalid Command BOGUS", refused.GetError());

            // The finally block disconnects and clears the simulator's expected readings even if
            // an assertion fails. On success this is a second Disconnect, and its result is
            // ignored.
            try
            {
                Assert.True(radio.Connect("Fake01").Success());
                // The simulator's 100W endpoint 3100002 answers a 24-hourly request.
                ICommandResult queued = radio.AddTwoWayCommand(3100002, (int)EndpointType.Endpoint100W, "TWENTYFOURHOURLY", 1, false);
                // A null error means the command was accepted into the queue.
                Assert.Null(queued.GetError());
                Assert.True(radio.StartRead().Success());
                // Packets arrive on the service's thread. The loop polls every 20 ms until both
                // packets are present or 10 seconds pass, and the assertions after StopRead then
                // catch a missing packet.
                var deadline = DateTime.UtcNow.AddSeconds(10);
                while (!(callbacks.Has(3100001, "SReadPacket") && callbacks.Has(3100002, "TwentyFourHourlyResponsePacket")) && DateTime.UtcNow < deadline)
                {
                    System.Threading.Thread.Sleep(20);
                }
                Assert.True(radio.StopRead().Success());
                Assert.True(radio.Disconnect().Success());

                // GetIndex on the first packet from 3100001 must equal the simulator's Reading of
                // 1012.
                Assert.Equal(1012L, callbacks.Packets.First(p => p.GetEndpointID() == 3100001).GetIndex());
                Assert.True(callbacks.Has(3100002, "TwentyFourHourlyResponsePacket"));
            }
            finally
            {
                radio.Disconnect();
                Galrivan.Mobile.Radio.Communication.SRead.Simulator.FakeSerialPort.ClearExpectedReadings();
            }
        }

        [Theory]
        [InlineData("TWENTYFOURHOURLY", TwoWayCmdListRec.TwoWayCommandType._24H)]
        [InlineData("CB2READMETERDATA", TwoWayCmdListRec.TwoWayCommandType.READ_METER_DATA)]
        public void RadioServiceQueuesTheTwoWayCommandItsNameAsksFor(string command, TwoWayCmdListRec.TwoWayCommandType expected)
        {
            // The service's radio (internal to the service app) around a driver whose command list the test reads.
            var driver = new SReadRadio(CommunicationType.BlueToothLowEnergy);
            // RadioImpl is internal to the service assembly, so it is built by reflection around
            // the driver with a null second argument. With true, GetType throws if the type is
            // missing instead of returning null.
            var radio = (IRadio)Activator.CreateInstance(typeof(SReadService).Assembly.GetType("Galrivan.Mobile.Radio.AndroidService.RadioImpl", true), driver, null);

            Assert.True(radio.AddTwoWayCommand(3100002, (int)EndpointType.Endpoint100W, command, 2, false).Success());
            // Assert.Single also proves that exactly one command was queued on the driver.
            Assert.Equal(expected, Assert.Single(driver.TwoWayCmdList).CmdType);
        }

        /// <summary>
        /// Derives from Java.Lang.Object because an Android callback interface needs a Java peer.
        /// </summary>
        class Connection : Java.Lang.Object, IServiceConnection
        {
            public IBinder Binder { get; private set; }
            public void OnServiceConnected(ComponentName name, IBinder service) => Binder = service;
            public void OnServiceDisconnected(ComponentName name) => Binder = null;
        }

        /// <summary>
        /// The service calls OnPacketReceived from its own thread during reads, so packets collect
        /// in a ConcurrentQueue. Has matches on the endpoint id and the packet class name.
        /// </summary>
        class Callbacks : IRadioCallbacksStub
        {
            public readonly System.Collections.Concurrent.ConcurrentQueue<IPacket> Packets = new System.Collections.Concurrent.ConcurrentQueue<IPacket>();
            public override void OnPacketReceived(IPacket packet) => Packets.Enqueue(packet);
            public bool Has(long endpointId, string packetClass) => Packets.Any(p => p.GetEndpointID() == endpointId && p.GetPacketClass() == packetClass);
        }
    }
}
