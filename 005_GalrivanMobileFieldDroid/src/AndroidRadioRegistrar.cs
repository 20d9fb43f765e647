using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Android.App;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Radio;
using Galrivan.Mobile.Radio.Communication;
using Galrivan.Mobile.Radio.Communication.SRead;
using Galrivan.Mobile.Radio.Communication.SRead.Simulator;
using Galrivan.Mobile.Radio.Diagnostics;
using Galrivan.Mobile.Radio.SRead.Droid;
using RadioPlatform = Galrivan.Mobile.Radio.Platform;

namespace Galrivan.Mobile.Field.Droid
{
    /// <summary>
    /// The radio set-up of the Android phone: the Android radio platform, the MC3 log kept in
    /// Logs/MC3.log on the SD card (the radio library writes it through MC3Log's hooks), and the
    /// simulator configuration (Simulator/ChoiceConnectSimulator.xml), which can be made from the
    /// MC3 log of an earlier drive so the simulator replays it.
    /// </summary>
    public class AndroidRadioRegistrar : IRadioRegistrar
    {
        private readonly RadioPlatform m_Platform = new PlatformAndroid();
        private FileStream m_Mc3LogStream;

        public AndroidRadioRegistrar()
        {
            PlatformHost.SetPlatform(m_Platform);

            Directory.CreateDirectory(Path.GetDirectoryName(Mc3LogPath));
            m_Mc3LogStream = new FileStream(Mc3LogPath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
            MC3Log.WriteToMC3Log = WriteMc3Log;
            MC3Log.ReadMC3LogEntries = ReadMc3LogEntries;
            MC3Log.AsciiEncoder = bytes => Encoding.ASCII.GetString(bytes);
        }

        public RadioPlatform Platform
        {
            get { return m_Platform; }
        }

        public string Simulator
        {
            get { return Path.Combine(SDCardPath, "Simulator", "ChoiceConnectSimulator.xml"); }
        }

        private static string SDCardPath
        {
            get { return Application.Context.GetExternalFilesDir(null).AbsolutePath; }
        }

        private static string Mc3LogPath
        {
            get { return Path.Combine(SDCardPath, "Logs", "MC3.log"); }
        }

        /// <summary>
        /// Builds the simulator configuration from the MC3 log and loads it; false when there is no
        /// log to build it from.
        /// </summary>
        public bool CreateSimulatorConfiguration()
        {
            if (!File.Exists(Mc3LogPath) || new FileInfo(Mc3LogPath).Length == 0)
            {
                return false;
            }

            m_Mc3LogStream?.Flush();
            XDocument configuration = FakeBlePlatform.LoadConfiguration(Mc3LogPath);
            Directory.CreateDirectory(Path.GetDirectoryName(Simulator));
            configuration.Save(Simulator);
            return true;
        }

        public bool LoadSimulatorConfiguration()
        {
            if (!File.Exists(Simulator))
            {
                return false;
            }

            FakeBlePlatform.LoadConfiguration(XDocument.Load(Simulator));
            return true;
        }

        /// <summary>
        /// True when the simulator configuration replays GPS sentences.
        /// </summary>
        public bool GPSDataAvailable
        {
            get
            {
                if (!File.Exists(Simulator))
                {
                    return false;
                }
                XElement sentences = XDocument.Load(Simulator).Element("ChoiceConnectSimulator")?.Element("NMEASentences");
                return sentences != null && sentences.HasElements;
            }
        }

        public ChoiceConnectRadioSettings BuildRadioSettings(string name, string port)
        {
            return new ChoiceConnectRadioSettings(m_Platform, name, port);
        }

        public ChoiceConnectRadio RegisterRadio(ChoiceConnectRadioSettings settings)
        {
            var radio = new ChoiceConnectRadio(settings);
            Toolbelt.RegisterRadio(radio);
            return radio;
        }

        public void CloseLoggerStream()
        {
            MC3Log.WriteToMC3Log = null;
            m_Mc3LogStream?.Dispose();
            m_Mc3LogStream = null;
        }

        private void WriteMc3Log(byte[] entry)
        {
            m_Mc3LogStream.Write(entry, 0, entry.Length);
            m_Mc3LogStream.Flush();
        }

        /// <summary>
        /// Reads the entries MC3Log wrote: FF FF, length (payload + 4), hour, minute, second,
        /// source, payload. The log keeps the time of day only; the file's date is used.
        /// </summary>
        private static IEnumerable<Mc3LogEntry> ReadMc3LogEntries(string path)
        {
            byte[] bytes;
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                bytes = memory.ToArray();
            }

            DateTime day = File.GetLastWriteTimeUtc(path).Date;
            var entries = new List<Mc3LogEntry>();
            int i = 0;
            while (i + 7 <= bytes.Length)
            {
                if (bytes[i] != 255 || bytes[i + 1] != 255)
                {
                    i++;
                    continue;
                }
                int length = bytes[i + 2];
                int dataLength = length - 4;
                if (dataLength < 0 || i + 7 + dataLength > bytes.Length)
                {
                    break;
                }
                var entry = new Mc3LogEntry
                {
                    Header = new[] { bytes[i], bytes[i + 1] },
                    Length = bytes[i + 2],
                    Hour = bytes[i + 3],
                    Minute = bytes[i + 4],
                    Second = bytes[i + 5],
                    MessageSource = bytes[i + 6],
                    Data = bytes.Skip(i + 7).Take(dataLength).ToArray(),
                };
                entry.TimeOccurred = day.AddHours(entry.Hour).AddMinutes(entry.Minute).AddSeconds(entry.Second);
                entries.Add(entry);
                i += 7 + dataLength;
            }
            return entries;
        }
    }
}
