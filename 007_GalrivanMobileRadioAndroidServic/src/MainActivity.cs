using System;
using System.IO;
using System.Xml.Linq;
using Android.App;
using Android.OS;
using Android.Widget;
using Xamarin.Essentials;
using Galrivan.Mobile.Radio.Communication.SRead.Simulator;
using Galrivan.Mobile.Radio.SRead;
using Galrivan.Mobile.Radio.SRead.Droid;

namespace Galrivan.Mobile.Radio.AndroidService
{
    [Activity(MainLauncher = true, Icon = "@drawable/new_icon")]
    public class MainActivity : Activity
    {
        static MainActivity()
        {
            // Runs once before the first MainActivity is used, so the platform is set before
            // OnCreate builds the self-test summary. A simulator configuration on the SD card
            // (Simulator/ChoiceConnectSimulator.xml, as the field app keeps its own) makes the radio
            // the simulated MC3 it describes instead of the phone's Bluetooth radio.
            string simulator = Path.Combine(Application.Context.GetExternalFilesDir(null).AbsolutePath, "Simulator", "ChoiceConnectSimulator.xml");
            if (File.Exists(simulator))
            {
                FakeSerialPort.ClearExpectedReadings();
                FakeBlePlatform.LoadConfiguration(XDocument.Load(simulator));
                PlatformHost.SetPlatform(new FakeBlePlatform());
            }
            else
            {
                PlatformHost.SetPlatform(new PlatformAndroid());
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.activity_main);

            // get and display version
            var textview = FindViewById<TextView>(Resource.Id.textView);
            // Self-test results are listed under the two version lines, separated by a blank line.
            textview.Text = getVersionString() + "\n\n" + new Tests().ToString();
        }

        public static string getVersionString()
        {
            string androidVersion = VersionTracking.CurrentVersion;
            // Reports the assembly version of the library that defines SReadPacket, not the app's
            // own version.
            string mavenVersion = typeof(SReadPacket).Assembly.GetName().Version.ToString();
            string version = "Android Service version " + androidVersion + "\nGalrivan Mobile Radio version " + mavenVersion;
            return version;
        }
    }
}
