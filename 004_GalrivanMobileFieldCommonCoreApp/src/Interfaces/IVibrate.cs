/*
 * Declares vibrating the device for a duration given in milliseconds.
 */
namespace Galrivan.Mobile.Field.Common.CoreApplication.Interfaces
{
    public interface IVibrate
    {
        void Vibrate(int milliseconds);
    }
}
