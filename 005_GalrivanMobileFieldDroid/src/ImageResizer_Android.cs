/*
 * Decodes encoded image bytes into Android bitmaps, scales or rotates them, and re-encodes the
 * result as JPEG at quality 100, recycling both bitmaps before returning the bytes.
 */
using Android.Graphics;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using IO=System.IO;


namespace Galrivan.Mobile.Field.Droid
{
    public class ImageResizer_Android : IImageResizer
    {
        public byte[] ResizeImage(byte[] imageData, double maxWidth, double maxHeight, bool isPortrait)
       {

            // Load the bitmap
            Bitmap originalImage = BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length);

            // Scales to exactly these dimensions, truncated to int (e.g. 640.9 becomes 640),
            // without keeping the source proportions; filter false uses unsmoothed sampling.
            Bitmap resizedImage = Bitmap.CreateScaledBitmap(originalImage, (int)maxWidth, (int)maxHeight, false);

            using (IO.MemoryStream ms = new IO.MemoryStream())
            {
                resizedImage.Compress(Bitmap.CompressFormat.Jpeg, 100, ms);
                // Recycling must come after Compress, since a recycled bitmap can no longer be
                // encoded.
                resizedImage.Recycle();
                originalImage.Recycle();

                return ms.ToArray();
            }
        }

        public byte[] RotateImage(byte[] imageData, int rotation)
        {
            // Load the bitmap
            Bitmap originalImage = BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length);
            Matrix matrix = new Matrix();
            matrix.PostRotate(rotation);
            // The rotation is in degrees; at 90 or 270 the output swaps width and height.
            Bitmap resizedImage = Bitmap.CreateBitmap(originalImage, 0, 0, originalImage.Width, originalImage.Height, matrix, true);

            using (IO.MemoryStream ms = new IO.MemoryStream())
            {
                resizedImage.Compress(Bitmap.CompressFormat.Jpeg, 100, ms);
                resizedImage.Recycle();
                originalImage.Recycle();

                return ms.ToArray();
            }
        }
    }
}
