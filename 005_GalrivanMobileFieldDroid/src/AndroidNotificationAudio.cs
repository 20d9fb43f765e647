/*
 * Plays bundled raw sound resources through an Android MediaPlayer, creating one player per call.
 * Each call awaits the clip's duration, so the returned task completes at about the time playback
 * ends. The player is released in a finally block. PlaySoundFile maps the enum to a resource and
 * checks the player for null before starting or releasing it. The haptic sound is a task that has
 * already completed.
 */
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;

namespace Galrivan.Mobile.Field.Droid
{
    public class AndroidNotificationAudio : INotificationAudio
    {
        public async Task PlayNotification()
        {
            Android.Media.MediaPlayer mp = null;

            try
            {
                int resource = Resource.Raw.textmessage;
                mp = Android.Media.MediaPlayer.Create(Application.Context, resource);
                // Duration is in milliseconds, so the await lasts as long as the clip; for
                // example, a 1500 ms clip holds the task for 1.5 seconds.
                mp.Start();

                //delay until sound completes
                await Task.Delay(mp.Duration);
            }
            finally
            {
                // Releasing here frees the native player even if Start or the delay throws.
                mp.Release();
            }
        }

        public async Task PlayAlarm()
        {
            Android.Media.MediaPlayer mp = null;

            try
            {
                int resource = Resource.Raw.psalarm;
                mp = Android.Media.MediaPlayer.Create(Application.Context, resource);
                mp.Start();

                //delay until sound completes
                await Task.Delay(mp.Duration);
            }
            finally
            {
                mp.Release();
            }
        }

        public async Task PlaySoundFile(SoundFileType sound)
        {
            Android.Media.MediaPlayer mp = null;

            // Any enum value not listed below leaves resource at 0, and the null checks below then
            // skip both playing and releasing.
            int resource = 0;
            switch (sound)
            {
                case SoundFileType.PsAlarm:
                    resource = Resource.Raw.psalarm;
                    break;
                case SoundFileType.PsBleKeyChange:
                    resource = Resource.Raw.psblekeychange;
                    break;
                case SoundFileType.PsAtFcbmatch:
                    // PsAtFcbmatch reuses the same textmessage clip that PlayNotification plays.
                    resource = Resource.Raw.textmessage;
                    break;
                case SoundFileType.PsAtLcdPass:
                    resource = Resource.Raw.psatlcdpass;
                    break;
                case SoundFileType.PsAtLcdFail:
                    resource = Resource.Raw.psatlcdfail;
                    break;
                case SoundFileType.PsSpi:
                    resource = Resource.Raw.pssecurekey;
                    break;
            }

            try
            {
                mp = Android.Media.MediaPlayer.Create(Application.Context, resource);

                if (mp != null)
                {
                    mp.Start();
                    //delay until sound completes
                    await Task.Delay(mp.Duration);
                }
            }
            finally
            {
                if (mp != null)
                {
                    mp.Release();
                }
            }
        }

        /// <summary>
        /// Returns a task that has already completed, so callers can await this method the same way
        /// on every platform.
        /// </summary>
        public Task PlayHapticSound()
        {
            //no-op on android
            return Task.FromResult(0);
        }
    }
}
