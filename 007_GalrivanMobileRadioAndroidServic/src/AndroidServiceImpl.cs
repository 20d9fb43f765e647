/*
 * Service-side binder object that reports MainActivity's version string and, on each NewRadio
 * call, builds a new SReadRadio for the requested communication type, wrapped in a RadioImpl
 * together with the client's callbacks.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;

namespace Galrivan.Mobile.Radio.AndroidService
{
    class AndroidServiceImpl : IAndroidServiceStub
    {
        public override string GetDriverVersion()
        {
            return MainActivity.getVersionString();
        }

        public override IRadio NewRadio(int communicationType, IRadioCallbacks callbacks)
        {            
            return new RadioImpl(new SRead.SReadRadio((CommunicationType)communicationType), callbacks);
        }
    }
}
