/*
 * Exported bound service: OnBind logs, forces MainActivity's static initialisation, then returns
 * the binder through which clients reach the radio.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;

namespace Galrivan.Mobile.Radio.AndroidService
{
    [Service(Name = "galrivan.mobile.radio.androidservice.service", Exported = true)]
    public class SReadService : Service
    {
        static readonly string TAG = typeof(SReadService).FullName;

        public override IBinder OnBind(Intent intent)
        {
            Log.Debug(TAG, "OnBind");
            // The radio platform is set by MainActivity's static constructor, which a client app
            // binding the service never starts otherwise.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(MainActivity).TypeHandle);

            // Each OnBind call creates a fresh AndroidServiceImpl.
            return new AndroidServiceImpl();            
        }
    }
}
