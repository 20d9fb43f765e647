using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using GalaSoft.MvvmLight.Messaging;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Field.Common.CoreApplication;
using Galrivan.Mobile.Field.Common.CoreApplication.Events;
using Galrivan.Mobile.Field.Droid.Extensions;
using Galrivan.Mobile.Field.Droid.Platform;

namespace Galrivan.Mobile.Field.Droid
{
    /// <summary>
    /// The main screen, started by InitialActivity: hosts the shared Xamarin.Forms app, forwards
    /// hardware keys to it as KeyPressEvent and tells it when the app comes back to the front.
    /// </summary>
    [Activity(Label = "@string/ApplicationName", Theme = "@style/GalrivanMobileTheme", Icon = "@drawable/icon")]
    public class MainActivity : Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        private BluetoothReceiver m_BluetoothReceiver;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            Xamarin.Forms.Forms.Init(this, bundle);
            Xamarin.Essentials.Platform.Init(this, bundle);

            var appObjects = new AndroidApplicationObjects(Assets);
            LoadApplication(new FieldApplication(appObjects));

            // BluetoothReceiver has no intent filter of its own; discovery results reach
            // Platform.Bluetooth through it.
            m_BluetoothReceiver = new BluetoothReceiver();
            var filter = new IntentFilter(Android.Bluetooth.BluetoothDevice.ActionFound);
            filter.AddAction(Android.Bluetooth.BluetoothAdapter.ActionDiscoveryFinished);
            RegisterReceiver(m_BluetoothReceiver, filter);
        }

        protected override void OnResume()
        {
            base.OnResume();
            Messenger.Default.Send(new ApplicationResumedEvent());
        }

        protected override void OnDestroy()
        {
            UnregisterReceiver(m_BluetoothReceiver);
            base.OnDestroy();
        }

        /// <summary>
        /// A key the app knows goes to the pages first; one they mark handled goes no further.
        /// </summary>
        public override bool DispatchKeyEvent(KeyEvent e)
        {
            if (e.Action == KeyEventActions.Down)
            {
                Key key = e.KeyCode.ToIMAKey();
                if (key != Key.Undefined)
                {
                    var keyPress = new KeyPressEvent(key) { CtrlModifier = e.IsCtrlPressed };
                    Messenger.Default.Send(keyPress);
                    if (keyPress.Handled)
                    {
                        return true;
                    }
                }
            }

            return base.DispatchKeyEvent(e);
        }
    }
}
