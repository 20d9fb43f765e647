using System;
using Android.App;
using Android.OS;
using Android.Widget;
using Xamarin.Essentials;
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
            // OnCreate builds the self-test summary.
            PlatformHost.SetPlatform(new PlatformAndroid());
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
