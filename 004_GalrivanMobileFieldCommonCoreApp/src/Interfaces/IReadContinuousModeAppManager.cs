/*
 * Declares enabling the app sleeping manager, and a call that disables it and shuts down the
 * radio.
 */
namespace Galrivan.Mobile.Field.Common.CoreApplication.Interfaces
{
    public interface IReadContinuousModeAppManager
    {
        void EnableAppSleepingManager();

        void DisableAppSleepingManager_ShutDownRadio();
    }
}
