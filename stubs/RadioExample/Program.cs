// The radio library's example (not a stand-in): connects to the simulated MC3 radio driven by the
// app's simulator configuration, prints the decoded bubble-up reads, a two-way response and the GPS
// fixes from the radio, writes the MC3 log while reading, then replays that log through the simulator.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using System.Xml.Linq;
using Galrivan.Mobile.Field.Common.CoreApplication;
using Galrivan.Mobile.Radio;
using Galrivan.Mobile.Radio.Communication.SRead;
using Galrivan.Mobile.Radio.Communication.SRead.Endpoints;
using Galrivan.Mobile.Radio.Communication.SRead.Simulator;
using Galrivan.Mobile.Radio.Diagnostics;
using Galrivan.Mobile.Radio.SRead;
using Galrivan.Mobile.Radio.SRead.NMEASentences;

string logPath = Path.Combine(Path.GetTempPath(), "radio_example_log.mc3");
File.Delete(logPath);
var log = new FileStream(logPath, FileMode.Create);
MC3Log.WriteToMC3Log = entry => log.Write(entry, 0, entry.Length);
MC3Log.ReadMC3LogEntries = MC3LogReader.ReadEntries;
MC3Log.AsciiEncoder = MC3LogReader.ToAscii;

PlatformHost.SetPlatform(new FakeBlePlatform());
FakeBlePlatform.LoadConfiguration(XDocument.Load(Path.Combine(AppContext.BaseDirectory, "ChoiceConnectSimulator.xml")));

var gps = new GPSRadio(CommunicationType.BlueToothClassic);
int fixes = 0;
gps.PacketReceived += (s, e) =>
{
    if (e.NMEASentence is RMC rmc && Interlocked.Increment(ref fixes) == 1)
    {
        Console.WriteLine($"gps    {rmc.LatitudeDegrees} {rmc.LatitudeDirection}, {rmc.LongitudeDegrees} {rmc.LongitudeDirection} at {rmc.FixDateTimeUTC:u}");
    }
};
gps.Connect("GPS");

var settings = new ChoiceConnectRadioSettings(PlatformHost.Platform, "MC3 Simulator", "Super Raptor") { CommunicationType = CommunicationType.RS232 };
var radio = new ChoiceConnectRadio(settings);
int reads = 0, answers = 0;
radio.EndpointRead += (s, e) =>
{
    Interlocked.Increment(ref reads);
    Console.WriteLine($"read   {e.Data.EndpointId} {e.Data.GetType().Name} {e.Data.MarketType}: {((ISupportConsumption)e.Data).Reading.Read}");
};
radio.TwoWayResponseReceived += (s, e) =>
{
    Interlocked.Increment(ref answers);
    string detail = e.TwoWayResponse is PassFailResponse passFail ? passFail.PassFailCode.ToString()
        : e.TwoWayResponse is TwentyFourHourly100WResponse hourly ? $"historic {hourly.HistoricReading}, {hourly.Intervals.Count} hourly intervals, first {hourly.Intervals[0].PulseCount} pulses"
        : "";
    Console.WriteLine($"answer {e.Endpoint.EndpointId} {e.TwoWayResponse.GetType().Name} to {e.TwoWayResponse.Request?.GetType().Name}: {detail}");
};
DateTime now = DateTime.UtcNow;
radio.Add(new TwentyFourHourlyRequest(3100002, EndpointType.Endpoint100W, 1, new DateTime(now.Year, now.Month, now.Day, now.Hour, 0, 0, DateTimeKind.Utc), false));
radio.Add(new TimeSyncRequest(3100002, EndpointType.Endpoint100W, 2, true));

await radio.Connect();
await radio.StartRead();
Wait(() => reads >= 6 && answers >= 2 && fixes >= 1);
await radio.StopRead();
await radio.Disconnect();
gps.Disconnect();
MC3Log.WriteToMC3Log = null;
log.Dispose();
Console.WriteLine($"mc3    {logPath}: {new FileInfo(logPath).Length} bytes");

FakeSerialPort.ClearExpectedReadings();
FakeBlePlatform.LoadConfiguration(logPath);
var replay = new ChoiceConnectRadio(new ChoiceConnectRadioSettings(PlatformHost.Platform, "MC3 Simulator", "Fake01"));
int replayed = 0;
replay.EndpointRead += (s, e) =>
{
    Interlocked.Increment(ref replayed);
    Console.WriteLine($"replay {e.Data.EndpointId} {e.Data.GetType().Name} {e.Data.MarketType}: {((ISupportConsumption)e.Data).Reading.Read}");
};
await replay.Connect();
await replay.StartRead();
Wait(() => replayed >= 6);
await replay.Disconnect();

static void Wait(Func<bool> done)
{
    var deadline = DateTime.UtcNow.AddSeconds(10);
    while (!done() && DateTime.UtcNow < deadline)
    {
        Thread.Sleep(20);
    }
}
