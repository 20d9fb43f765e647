using GalaSoft.MvvmLight.Messaging;
using Galrivan.Mobile.Field.Common.CoreApplication.Events;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    /// <summary>
    /// While reading continuously the display is held on so the device does not sleep; disabling
    /// releases it and asks the running read to stop (CancelReadAnyEvent, which the radio helper
    /// finishes on the open page).
    /// </summary>
    public class ReadContinuousModeAppManager : IReadContinuousModeAppManager
    {
        private readonly IDisplayManager m_DisplayManager;

        public ReadContinuousModeAppManager(IDisplayManager displayManager)
        {
            m_DisplayManager = displayManager;
        }

        public void EnableAppSleepingManager()
        {
            m_DisplayManager.LockDisplayOn();
        }

        public void DisableAppSleepingManager_ShutDownRadio()
        {
            m_DisplayManager.ReleaseLockedDisplay();
            Messenger.Default.Send(new CancelReadAnyEvent());
        }
    }
}
