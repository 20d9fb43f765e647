/*
 * Result of taking a photo: success (0) or one of two errors.
 */
namespace Galrivan.Mobile.Common.Enumerations
{
    public enum TakePhotoStatus
    {
        Succeeded, // 0
        Error_Not_Taken, // 1
        Error_Too_Many_Photos // 2
    }
}
