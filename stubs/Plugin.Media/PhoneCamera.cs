// Stand-in for the phone's camera (Xam.Plugin.Media's implementation): the picture the camera sees is
// the file named by PHONE_CAMERA; taking a photo saves a copy of it into the app's external pictures
// folder (options.Directory, options.Name, numbered when the name is taken) and gives that file.
// Without PHONE_CAMERA (or when its file is missing) the phone has no camera.
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    internal sealed class PhoneCamera : IMedia
    {
        static string Picture => Environment.GetEnvironmentVariable("PHONE_CAMERA");

        public Task<bool> Initialize()
        {
            return Task.FromResult(true);
        }

        public bool IsCameraAvailable => !string.IsNullOrEmpty(Picture) && File.Exists(Picture);

        public bool IsTakePhotoSupported => IsCameraAvailable;

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            if (!IsCameraAvailable)
            {
                throw new NotSupportedException("This device has no camera.");
            }
            string folder = Path.Combine(Android.App.Application.Context.GetExternalFilesDir("Pictures").AbsolutePath, options.Directory ?? "");
            Directory.CreateDirectory(folder);
            string name = string.IsNullOrEmpty(options.Name) ? "IMG_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".jpg" : options.Name;
            string path = Path.Combine(folder, name);
            for (int number = 1; File.Exists(path); number++)
            {
                path = Path.Combine(folder, Path.GetFileNameWithoutExtension(name) + "_" + number + Path.GetExtension(name));
            }
            File.Copy(Picture, path);
            return Task.FromResult(new MediaFile(path));
        }
    }
}
