/*
 * Declares async audio cues: an alarm, a notification, a haptic sound, and playback of any
 * SoundFileType value.
 */
using System.Threading.Tasks;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Interfaces
{
    public interface INotificationAudio
    {
        Task PlayAlarm();

        Task PlayNotification();

        Task PlayHapticSound();

        Task PlaySoundFile(SoundFileType sound);
    }
}
