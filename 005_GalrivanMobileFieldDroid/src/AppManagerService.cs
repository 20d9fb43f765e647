/*
 * Declares an Android service; OnBind returns null, so clients cannot bind to it.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Widget;
namespace Galrivan.Mobile.Field.Droid
{
    [Service]
    public class AppManagerService : Service
    {
        public override IBinder OnBind(Intent intent)
        {
            return null;
        }
    }
}
