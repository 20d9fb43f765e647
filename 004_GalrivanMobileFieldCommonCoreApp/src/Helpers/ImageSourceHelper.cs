using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    /// <summary>
    /// Image sources of the app's icons, which are files bundled with the platform project.
    /// </summary>
    public static class ImageSourceHelper
    {
        /// <summary>
        /// The image source of a bundled image file, for example "Save.png".
        /// </summary>
        public static ImageSource FromFile(string fileName)
        {
            return ImageSource.FromFile(fileName);
        }

        /// <summary>
        /// The icon of the buttons that open directions to a meter (the Navigate button of MapView).
        /// </summary>
        public static ImageSource DriveToIcon => FromFile("navigate.png");
    }
}
