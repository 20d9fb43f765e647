// The radio library's example (not a stand-in): connects to the simulated MC3 radio driven by the
// app's simulator configuration, prints the decoded bubble-up reads, a two-way response and the GPS
// fixes from the radio, writes the MC3 log while reading, then replays that log through the simulator.
// Last, the radio licence (011) checks a read command against a licence file that is missing and
// against one whose signature is not the licence key's: both are refused.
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
using Galrivan.Mobile.Radio.License;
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

// The licence file is looked for in the local application data folder, here one of the example's own.
string licenceHome = Path.Combine(Path.GetTempPath(), "radio_example_licence");
Directory.CreateDirectory(licenceHome);
Environment.SetEnvironmentVariable("XDG_DATA_HOME", licenceHome);
string licenceFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SignedIMRLicense.xml");
File.Delete(licenceFile);
CheckReadCommand("no licence file");
// A licence granting every command, with a signature (SHA-256 RSA over the whole document) whose
// value is not one the licence key made.
File.WriteAllText(licenceFile,
    "<License><ExpirationDate>01/01/2099</ExpirationDate><GalrivanApp></GalrivanApp>" +
    "<Signature xmlns=\"http://www.w3.org/2000/09/xmldsig#\"><SignedInfo>" +
    "<CanonicalizationMethod Algorithm=\"http://www.w3.org/TR/2001/REC-xml-c14n-20010315\" />" +
    "<SignatureMethod Algorithm=\"http://www.w3.org/2001/04/xmldsig-more#rsa-sha256\" />" +
    "<Reference URI=\"\"><Transforms><Transform Algorithm=\"http://www.w3.org/2000/09/xmldsig#enveloped-signature\" /></Transforms>" +
    "<DigestMethod Algorithm=\"http://www.w3.org/2001/04/xmlenc#sha256\" /><DigestValue>" + Convert.ToBase64String(new byte[32]) + "</DigestValue></Reference>" +
    "</SignedInfo><SignatureValue>" + Convert.ToBase64String(new byte[384]) + "</SignatureValue></Signature></License>");
CheckReadCommand("licence file not signed by the licence key");

static void CheckReadCommand(string licence)
{
    try
    {
        LicenseController.GetLicenseService().ValidateReadCommand(nameof(EndpointType.Endpoint100W));
        Console.WriteLine($"licence Endpoint100W read, {licence}: allowed");
    }
    catch (Exception e)
    {
        Console.WriteLine($"licence Endpoint100W read, {licence}: refused: {e.Message}");
    }
}

static void Wait(Func<bool> done)
{
    var deadline = DateTime.UtcNow.AddSeconds(10);
    while (!done() && DateTime.UtcNow < deadline)
    {
        Thread.Sleep(20);
    }
}
