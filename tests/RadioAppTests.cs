using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Galrivan.Mobile.Field.Common.CoreApplication;
using Galrivan.Mobile.Field.Droid;
using Galrivan.Mobile.Radio;
using Galrivan.Mobile.Radio.Communication;
using Galrivan.Mobile.Radio.Communication.SRead;
using Galrivan.Mobile.Radio.Communication.SRead.Endpoints;
using Galrivan.Mobile.Radio.Communication.SRead.Simulator;
using Galrivan.Mobile.Radio.Diagnostics;
using Xunit;

namespace Galrivan.Tests
{
    /// <summary>The app's side of the radio: its MC3 log reader and its radio registrar on the simulator.</summary>
    [Collection("RadioProcessState")]
    public class RadioAppTests
    {
        private static void WaitFor(Func<bool> condition)
        {
            var deadline = DateTime.UtcNow.AddSeconds(10);
            while (!condition() && DateTime.UtcNow < deadline)
            {
                Thread.Sleep(20);
            }
        }

        private static async Task<uint[]> ReadAll(ChoiceConnectRadio radio, int count)
        {
            var reads = new ConcurrentQueue<ChoiceConnectEndpoint>();
            radio.EndpointRead += (s, e) => reads.Enqueue(e.Data);
            await radio.Connect();
            await radio.StartRead();
            WaitFor(() => reads.Count >= count);
            await radio.Disconnect();
            return reads.Select(r => ((ISupportConsumption)r).Reading.Read).OrderBy(x => x).ToArray();
        }

        [Fact]
        public async Task Mc3LogWrittenWhileReadingIsReplayedThroughTheSimulator()
        {
            string logPath = Path.Combine(Path.GetTempPath(), "radio-app-tests-" + Guid.NewGuid().ToString("N") + "_log.mc3");
            try
            {
                using (var log = new FileStream(logPath, FileMode.Create))
                {
                    MC3Log.WriteToMC3Log = entry => log.Write(entry, 0, entry.Length);
                    PlatformHost.SetPlatform(new FakeBlePlatform());
                    FakeSerialPort.ClearExpectedReadings();
                    FakeBlePlatform.LoadConfiguration(XDocument.Parse(
                        "<ChoiceConnectSimulator SpeedFactor=\"1\"><Readings>" +
                        "<Reading><BubbleUp Delay=\"10\" PacketType=\"Scm\" EndpointType=\"Endpoint40W\" EndpointId=\"3300001\" Reading=\"111\" MsbTamper=\"0\" LsbTamper=\"0\"/></Reading>" +
                        "<Reading><BubbleUp Delay=\"10\" PacketType=\"Scm_Plus\" EndpointType=\"Endpoint100W\" Subtype=\"0\" EndpointId=\"3300002\" Reading=\"222\" MsbTamper=\"0\" LsbTamper=\"0\"/></Reading>" +
                        "</Readings></ChoiceConnectSimulator>"));
                    // A vehicle's MC receiver (Super Raptor) logs its traffic.
                    var settings = new ChoiceConnectRadioSettings(PlatformHost.Platform, "MC3 Simulator", "Super Raptor") { CommunicationType = CommunicationType.RS232 };
                    Assert.Equal(new uint[] { 111, 222 }, await ReadAll(new ChoiceConnectRadio(settings), 2));
                    MC3Log.WriteToMC3Log = null;
                }

                var entries = MC3LogReader.ReadEntries(logPath).ToList();
                Assert.Contains(entries, e => e.MessageSource == (byte)MC3LogSource.MsgToPrimary);
                Assert.Equal(2, entries.Count(e => e.MessageSource == (byte)MC3LogSource.MsgFromPrimary && e.MessageType == 0x68));

                MC3Log.ReadMC3LogEntries = MC3LogReader.ReadEntries;
                MC3Log.AsciiEncoder = MC3LogReader.ToAscii;
                FakeSerialPort.ClearExpectedReadings();
                FakeBlePlatform.LoadConfiguration(logPath);
                var replay = new ChoiceConnectRadio(new ChoiceConnectRadioSettings(PlatformHost.Platform, "MC3 Simulator", "Fake01"));
                Assert.Equal(new uint[] { 111, 222 }, await ReadAll(replay, 2));
            }
            finally
            {
                MC3Log.WriteToMC3Log = null;
                File.Delete(logPath);
            }
        }

        [Fact]
        public async Task RegistrarRegistersASimulatedRadioReadingTheAppsSimulatorConfiguration()
        {
            Environment.SetEnvironmentVariable("ANDROID_DATA_ROOT", Path.Combine(Path.GetTempPath(), "radio-app-tests-" + Guid.NewGuid().ToString("N")));
            AndroidStandIn.Phone.Install(typeof(AndroidRadioRegistrar).Assembly);
            var registrar = new AndroidRadioRegistrar();
            try
            {
                Assert.True(registrar.LoadSimulatorConfiguration());
                Assert.True(File.Exists(registrar.Simulator));

                var radio = registrar.RegisterRadio(new ChoiceConnectRadioSettings(new FakeBlePlatform(), "MC3 Simulator", "Fake01"));

                Assert.Same(radio, Toolbelt.GetRadio<IChoiceConnectRadio>());
                Assert.True(registrar.GPSDataAvailable);
                Assert.Equal(new uint[] { 5678, 12345, 98765, 204060 }, await ReadAll(radio, 4));
            }
            finally
            {
                Toolbelt.DeregisterRadio<IChoiceConnectRadio>();
                Toolbelt.GPSRadio = null;
            }
        }
    }
}
