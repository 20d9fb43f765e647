using System;
using GalaSoft.MvvmLight.Ioc;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Interfaces;
using Plugin.Media.Abstractions;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    /// <summary>
    /// Moves a picture the camera saved to a file into its Photo record.
    /// </summary>
    public static class ImageHelper
    {
        /// <summary>
        /// Reads the captured file into photo.Image and stamps the time it was taken. The caller
        /// stores the photo and then deletes the file.
        /// </summary>
        public static void UpdateMetaData(Photo photo, MediaFile mediaFile)
        {
            var systemIO = SimpleIoc.Default.GetInstance<ISystemIO>();
            photo.Image = systemIO.FileReadAllBytes(mediaFile.Path);
            photo.DateTimeUTC = DateTime.UtcNow;
        }
    }
}
