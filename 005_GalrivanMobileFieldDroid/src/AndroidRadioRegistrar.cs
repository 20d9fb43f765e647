using System;
using System.IO;
using System.Xml.Linq;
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

namespace Galrivan.Mobile.Field.Droid
{
    /// <summary>
    /// The radio's platform on Android: the phone's own Bluetooth radio, or the simulator when the
    /// radio type setting is Virtual. The simulator reads its configuration file from the app's
    /// files folder, copied there from the app's assets on first use.
    /// </summary>
    public class AndroidRadioRegistrar : IRadioRegistrar
    {
        private const string SimulatorConfigurationFile = "ChoiceConnectSimulator.xml";

        private Radio.Platform m_Platform;

        /// <summary>
        /// Chosen on first use from the radio type setting.
        /// </summary>
        public Radio.Platform Platform
        {
            get
            {
                if (m_Platform == null)
                {
                    m_Platform = IsVirtual ? (Radio.Platform)new FakeBlePlatform() : new PlatformAndroid();
                }
                return m_Platform;
            }
        }

        /// <summary>
        /// The simulator's configuration file.
        /// </summary>
        public string Simulator
        {
            get { return Path.Combine(Android.App.Application.Context.FilesDir.AbsolutePath, SimulatorConfigurationFile); }
        }

        public bool GPSDataAvailable
        {
            get { return Toolbelt.GPSRadio != null; }
        }

        private static bool IsVirtual
        {
            get { return SimpleIoc.Default.GetInstance<IAppSettings>().ChoiceConnectRadioType == RadioType.Virtual.ToString(); }
        }

        /// <summary>
        /// Copies the configuration shipped in the app's assets to the files folder, unless one is
        /// there already.
        /// </summary>
        public bool CreateSimulatorConfiguration()
        {
            if (File.Exists(Simulator))
            {
                return true;
            }
            try
            {
                using (Stream asset = Android.App.Application.Context.Assets.Open(SimulatorConfigurationFile))
                using (FileStream file = File.Create(Simulator))
                {
                    asset.CopyTo(file);
                }
                return true;
            }
            catch (Exception e)
            {
                Log.Error("AndroidRadioRegistrar", e, "Exception creating the simulator configuration");
                return false;
            }
        }

        /// <summary>
        /// Loads the simulator's configuration file (its endpoints' readings and answers, GPS sentences).
        /// </summary>
        public bool LoadSimulatorConfiguration()
        {
            if (!CreateSimulatorConfiguration())
            {
                return false;
            }
            SetLogHooks();
            FakeSerialPort.ClearExpectedReadings();
            FakeBlePlatform.LoadConfiguration(XDocument.Load(Simulator));
            return FakeBlePlatform.IsConfigured;
        }

        public ChoiceConnectRadioSettings BuildRadioSettings(string name, string port)
        {
            return new ChoiceConnectRadioSettings(Platform, name, port);
        }

        /// <summary>
        /// Makes the radio of these settings and registers it in place of the one before; the
        /// simulator also gives GPS.
        /// </summary>
        public ChoiceConnectRadio RegisterRadio(ChoiceConnectRadioSettings settings)
        {
            SetLogHooks();
            if (settings.Platform is FakeBlePlatform)
            {
                LoadSimulatorConfiguration();
                PlatformHost.SetPlatform(settings.Platform);
                Toolbelt.GPSRadio = new GPSRadio(settings.CommunicationType);
            }
            ChoiceConnectRadio radio = new ChoiceConnectRadio(settings);
            Toolbelt.DeregisterRadio<IChoiceConnectRadio>();
            Toolbelt.RegisterRadio(radio);
            return radio;
        }

        public void CloseLoggerStream()
        {
            MC3LogWriter.CloseLogStream();
        }

        /// <summary>
        /// The radio libraries log through the app's logger and write the MC3 log into its log
        /// folder, once the app has its logger; a recorded MC3 log is read back for replay.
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
