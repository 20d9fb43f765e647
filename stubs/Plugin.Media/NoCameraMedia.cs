// Stand-in for the phone's camera: this phone (the host program) has no camera, so the app is told
// none is available, and taking a photo fails as on a phone without one.
using System;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    internal sealed class NoCameraMedia : IMedia
    {
        public Task<bool> Initialize()
        {
            return Task.FromResult(true);
        }

        public bool IsCameraAvailable => false;

        public bool IsTakePhotoSupported => false;

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            throw new NotSupportedException("This device has no camera.");
        }
    }
}
