/*
 * Receives Android Bluetooth discovery broadcasts and relays them as events on the shared
 * IBluetooth service. Each found device is reported by name and address, and the end of discovery
 * is reported as scan completion. The service is resolved lazily from the MvvmLight SimpleIoc
 * container, so it must be registered before the first relevant broadcast arrives.
 */
using Android.Bluetooth;
using Android.Content;
using Android.Widget;

using GalaSoft.MvvmLight.Ioc;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;

namespace Galrivan.Mobile.Field.Droid.Platform
{
    /// <summary>
    /// Handles BluetoothDevice Found Discovery messages from the android system and passes them to the bluetooth class.
    /// To begin an asynchronous scan for devices, add a for the other device to the Android manifest e.g.
    ///
    /// <receiver android:name="BluetoothReceiver" android:label="BluetoothReceiver">
    /// <intent-filter>
    /// <action android:name="android.bluetooth.device.action.FOUND" />
    /// </intent-filter>
    /// </receiver>
    ///
    /// The following code Will start the search process for BluetoothDevices    ///
    ///  BluetoothAdapter.DefaultAdapter.StartDiscovery();
    /// </summary>
    [BroadcastReceiver]
    public class BluetoothReceiver : BroadcastReceiver
    {
        IBluetooth m_Bluetooth;
        /// <summary>
        /// The container is queried only on the first get that finds no instance. A value assigned
        /// through the setter beforehand takes precedence and is never replaced.
        /// </summary>
        protected IBluetooth Bluetooth
        {
            get
            {
                if (m_Bluetooth == null)
                {
                    m_Bluetooth = SimpleIoc.Default.GetInstance<IBluetooth>();
                }
                return m_Bluetooth;
            }
            set
            {
                m_Bluetooth = value;
            }
        }

        /// <summary>
        /// Called when the broadcast receiever receives a Bluetooth message from the android system 
        /// </summary>
        /// <param name="context">Context the broadcast came from</param>
        /// <param name="intent">The broadcast intent</param>
        public override void OnReceive(Context context, Intent intent)
        {
            // Any action other than the two handled below is ignored.
            string action = intent.Action;

            // Found device in discovery mode
            if (action == BluetoothDevice.ActionFound)
            {
                // The found device arrives as the intent's ExtraDevice parcelable. Only its name
                // and address are passed on.
                BluetoothDevice device = (BluetoothDevice)intent.GetParcelableExtra(BluetoothDevice.ExtraDevice);
                this.Bluetooth.FireBluetoothDeviceAddedEvent(device.Name, device.Address);
            }
            else if (action == BluetoothAdapter.ActionDiscoveryFinished)
            {
                // This broadcast reaches the receiver only when it is registered for
                // BluetoothAdapter.ActionDiscoveryFinished as well as ActionFound.
                this.Bluetooth.FireBluetoothScanCompleteEvent();
            }
        }
    }
}
