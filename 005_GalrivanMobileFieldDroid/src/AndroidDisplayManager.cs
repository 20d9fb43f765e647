/*
 * Implements the display manager with empty methods, so keeping the display on and releasing it
 * both do nothing on Android.
 */
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;

namespace Galrivan.Mobile.Field.Droid

{
    internal class AndroidDisplayManager : IDisplayManager
    {

        #region IDisplayManager Members

        public void LockDisplayOn()
        {
            //no-op
        }

        public void ReleaseLockedDisplay()
        {
            //no-op
        }

        #endregion
    }
}
