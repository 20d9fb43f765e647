/*
 * Declares a pair of calls: one keeps the screen on, the other later releases that lock.
 */
namespace Galrivan.Mobile.Field.Common.CoreApplication.Interfaces
{
    public interface IDisplayManager
    {
        void LockDisplayOn();

        void ReleaseLockedDisplay();
    }
}
