using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using GalaSoft.MvvmLight.Ioc;
using Galrivan.Mobile.Field.Common.Core.Logging;
using Galrivan.Mobile.Field.Common.CoreApplication;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Radio;
using Galrivan.Mobile.Radio.Communication;
using Galrivan.Mobile.Radio.Communication.SRead;
using Galrivan.Mobile.Radio.Communication.SRead.Simulator;
using Galrivan.Mobile.Radio.Diagnostics;
using Galrivan.Mobile.Radio.SRead;
using Galrivan.Mobile.Radio.SRead.Droid;
using RadioPlatform = Galrivan.Mobile.Radio.Platform;

namespace Galrivan.Mobile.Field.Droid
{
    /// <summary>
    /// The radio set-up of the Android phone: the phone's radio platform, or the simulator when the
    /// radio type setting is Virtual. The radio library logs through the app's logger and writes its
    /// MC3 log with MC3LogWriter (the app's log folder); MC3LogReader reads such a log back. The
    /// simulator configuration (Simulator/ChoiceConnectSimulator.xml on the SD card) starts as the
    /// one shipped in the app's assets, and can be made from the newest MC3 log of an earlier drive
    /// so the simulator replays it.
    /// </summary>
    public class AndroidRadioRegistrar : IRadioRegistrar
    {
        private const string SimulatorConfigurationFile = "ChoiceConnectSimulator.xml";

        private RadioPlatform m_Platform;

        /// <summary>
        /// Chosen on first use from the radio type setting.
        /// </summary>
        public RadioPlatform Platform
        {
            get
            {
                if (m_Platform == null)
                {
                    m_Platform = IsVirtual ? (RadioPlatform)new FakeBlePlatform() : new PlatformAndroid();
                }
                return m_Platform;
            }
        }

        public string Simulator
        {
            get { return Path.Combine(SDCardPath, "Simulator", SimulatorConfigurationFile); }
        }

        private static string SDCardPath
        {
            get { return Application.Context.GetExternalFilesDir(null).AbsolutePath; }
        }

        private static bool IsVirtual
        {
            get { return SimpleIoc.Default.GetInstance<IAppSettings>().ChoiceConnectRadioType == RadioType.Virtual.ToString(); }
        }

        /// <summary>
        /// Builds the simulator configuration from the newest MC3 log and loads it; false when there
        /// is no log to build it from.
        /// </summary>
        public bool CreateSimulatorConfiguration()
        {
            SetLogHooks();
            string log = Logger.Default == null ? null
                : Directory.GetFiles(Logger.Default.LogFileDirectory, "*.mc3").OrderBy(File.GetLastWriteTimeUtc).LastOrDefault();
            if (log == null || new FileInfo(log).Length == 0)
            {
                return false;
            }

            FakeSerialPort.ClearExpectedReadings();
            XDocument configuration = FakeBlePlatform.LoadConfiguration(log);
            Directory.CreateDirectory(Path.GetDirectoryName(Simulator));
            configuration.Save(Simulator);
            return true;
        }

        /// <summary>
        /// Loads the simulator configuration (its endpoints' readings and answers, GPS sentences),
        /// first copying the one shipped in the app's assets when there is none.
        /// </summary>
        public bool LoadSimulatorConfiguration()
        {
            SetLogHooks();
            if (!File.Exists(Simulator))
            {
                try
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(Simulator));
                    using (Stream asset = Application.Context.Assets.Open(SimulatorConfigurationFile))
                    using (FileStream file = File.Create(Simulator))
                    {
                        asset.CopyTo(file);
                    }
                }
                catch (Exception e)
                {
                    Log.Error("AndroidRadioRegistrar", e, "Exception creating the simulator configuration");
                    return false;
                }
            }

            FakeSerialPort.ClearExpectedReadings();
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
            return new ChoiceConnectRadioSettings(Platform, name, port);
        }

        /// <summary>
        /// Makes the radio of these settings and registers it in place of the one before. On the
        /// simulator the configuration is loaded, and its GPS sentences come from the radio.
        /// </summary>
        public ChoiceConnectRadio RegisterRadio(ChoiceConnectRadioSettings settings)
        {
            SetLogHooks();
            if (settings.Platform is FakeBlePlatform && LoadSimulatorConfiguration() && GPSDataAvailable)
            {
                PlatformHost.SetPlatform(settings.Platform);
                Toolbelt.GPSRadio = new GPSRadio(settings.CommunicationType);
            }
            var radio = new ChoiceConnectRadio(settings);
            Toolbelt.DeregisterRadio<IChoiceConnectRadio>();
            Toolbelt.RegisterRadio(radio);
            return radio;
        }

        public void CloseLoggerStream()
        {
            MC3LogWriter.CloseLogStream();
        }

        /// <summary>
        /// Once the app has its logger, the radio library logs through it and writes the MC3 log
        /// into its log folder; a recorded MC3 log is read back for replay.
        /// </summary>
        private static void SetLogHooks()
        {
            if (Logger.Default != null)
            {
                Log.LogProvider = new RadioLogProvider(Logger.Default);
                MC3Log.WriteToMC3Log = MC3LogWriter.WriteToLog;
            }
            MC3Log.ReadMC3LogEntries = MC3LogReader.ReadEntries;
            MC3Log.AsciiEncoder = MC3LogReader.ToAscii;
        }
    }
}
