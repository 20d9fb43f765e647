/*
 * Declares two byte-array image operations: resizing to a width and height with a portrait flag,
 * and rotating by an integer amount.
 */
namespace Galrivan.Mobile.Field.Common.CoreApplication.Interfaces
{
    public interface IImageResizer
    {
        byte[] ResizeImage(byte[] imageData, double width, double height, bool isPortrait);

        byte[] RotateImage(byte[] imageData, int rotation);
    }
}
