/*
 * The launcher splash activity shows the splash layout, then starts MainActivity after a 250 ms
 * delay; NoHistory keeps the splash out of the back stack.
 */
using Android.App;
using Android.OS;

namespace Galrivan.Mobile.Field.Droid
{
    [Activity(Label = "@string/ApplicationName", MainLauncher = true, NoHistory = true, Theme = "@style/GalrivanMobileTheme.Splash", Icon = "@drawable/icon")]
    public class InitialActivity : Activity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.SplashView);

            // Created in OnCreate, this handler is bound to the UI thread's looper, so the delayed
            // action runs there.
            Handler h = new Handler();
            System.Action myAction = FinishSplashScreen;

            h.PostDelayed(myAction, 250);
        }

        private void FinishSplashScreen()
        {
            StartActivity(typeof(MainActivity));
        }
    }
}
