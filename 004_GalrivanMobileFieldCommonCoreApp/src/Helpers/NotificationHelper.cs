using System;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    /// <summary>
    /// A Helper for controlling the notification actions in response to events.  This utility class
    /// is a convenience for directing the notification tasks (such as vibrating or playing sounds)
    /// in response to events or actions.  The class requires that the platform specific notification
    /// services (vibrate and notificationAudio) be provided first via a call to <see cref="NotificationHelper.Initialize(IVibrate, INotificationAudio)"/>.
    /// </summary>
    public static class NotificationHelper
    {
        /// <summary>
        /// Set only by Initialize, which is expected to run once at startup. Until then every sound
        /// and vibrate call below dereferences null and throws NullReferenceException.
        /// </summary>
        private static IVibrate m_Vibrate;
        private static INotificationAudio m_NotificationAudio;

        #region --- Public Methods/Functions ---
        /// <summary>
        /// Allows the particular platform specific implementation of <see cref="IVibrate"/> and <see cref="INotificationAudio"/> to
        /// to be provided at runtime (after they have been implemented for the platform) so that the <see cref="NotificationHelper"/>
        /// can utilize them.  Merely providing the platform specific implementation in the DI framework is insufficient because the
        /// <see cref="NotificationHelper"/> utility class is a static class, so does not have the Dependency Injection framework available
        /// to grab the instances.
        /// </summary>
        /// <param name="vibrate">A platform specific implementation of <see cref="IVibrate"/>.</param>
        /// <param name="notificationAudio">A platform specific implementation of <see cref="INotificationAudio"/>.</param>
        public static void Initialize(IVibrate vibrate, INotificationAudio notificationAudio)
        {
            // Both services are checked before either is assigned, so a failed call leaves the
            // previous pair (or none) in place rather than a half-initialized helper.
            if (vibrate == null) { throw new ArgumentNullException("vibrate"); }
            if (notificationAudio == null) { throw new ArgumentNullException("notificationAudio"); }

            // Calling Initialize again replaces both services for every later call, since the
            // helper is static and shared app-wide.
            m_Vibrate = vibrate;
            m_NotificationAudio = notificationAudio;
        }
        #endregion

        static IVibrate Vibrator
        {
            get { return m_Vibrate; }
        }

        static INotificationAudio NotificationAudio
        {
            get { return m_NotificationAudio; }
        }

        #region Alert Util's
        /// <summary>
        /// Just a utility helper function to make accomplish the most common item of just alerting the user.
        /// </summary>
        public static void Alert()
        {
            // Every alert below is audio-only and goes through the same service, so each one needs
            // Initialize to have run first.
            NotificationAudio.PlaySoundFile(SoundFileType.Alert);
        }

        public static void Error()
        {
            NotificationAudio.PlaySoundFile(SoundFileType.Error);
        }

        public static void Warning()
        {
            NotificationAudio.PlaySoundFile(SoundFileType.Warning);
        }

        public static void Success()
        {
            NotificationAudio.PlaySoundFile(SoundFileType.Success);
        }

        public static void Stop()
        {
            NotificationAudio.PlaySoundFile(SoundFileType.Stop);
        }

        public static void FoundSignalAlert()
        {
            NotificationAudio.PlaySoundFile(SoundFileType.Found);
        }

        public static void StrongSignalAlert()
        {
            NotificationAudio.PlaySoundFile(SoundFileType.StrongSignal);
        }

        public static void GoodSignalAlert()
        {
            NotificationAudio.PlaySoundFile(SoundFileType.GoodSignal);
        }

        public static void WeakSignalAlert()
        {
            NotificationAudio.PlaySoundFile(SoundFileType.WeakSignal);
        }

        public static void StartDriveBy()
        {
            NotificationAudio.PlaySoundFile(SoundFileType.StartDriveBy);
        }

        public static void DriveByMissedAlert()
        {
            NotificationAudio.PlaySoundFile(SoundFileType.DriveByMissedAlert);
        }
        #endregion

        #region Vibrate Util's
        /// <summary>
        /// Causes the device to vibrate for a fixed duration of 500 using the platform specific <see cref="IVibrate"/> service.  Caller should call <see cref="NotificationHelper.Initialize(IVibrate, INotificationAudio)"/> prior to this method.
        /// </summary>
        public static void Vibrate()
        {
            // The duration is fixed at 500 for every caller; there is no overload for a different
            // length.
            Vibrator.Vibrate(500);
        }

        /// <summary>
        /// Trigger the Haptic Feedback if supported on the platform.  On Android a very short vibration is used; on iOS a haptic sound is played.
        /// </summary>
        public static void HapticFeedback()
        {
            // Platforms other than Android and iOS fall through and do nothing, so haptic feedback
            // is silently skipped there rather than failing.
            if (Device.RuntimePlatform == Device.Android)
            {
                // A 10 ms pulse is far shorter than the 500 ms used by Vibrate(), so it reads as a
                // tap rather than an alert.
                Vibrator.Vibrate(10);
            }
            else if (Device.RuntimePlatform == Device.iOS)
            {
                // On iOS this path uses the audio service, not the vibrator, so only the audio
                // service has to be ready for haptics there.
                NotificationAudio.PlayHapticSound();
            }
        }
        #endregion

        /// <summary>
        /// Provides for the convenience of developers the ability to alert the user as desired by providing a multiple parameter signature 
        /// of the desired alert.
        /// </summary>
        /// <param name="beep">Boolean flag indicates whether to play an audio (beep) file.</param>
        /// <param name="vibrate">Boolean flag indicates whether the device should vibrate.</param>
        /// <param name="flash">Boolean flag indicates whether the flash light should flash (not yet supported).</param>
        /// <param name="soundType">The <see cref="SoundFileType"/> to play.  Only used when beep is true.</param>
        public static void Alert(bool beep, bool vibrate, bool flash, SoundFileType soundType = SoundFileType.Success)
        {
            // The sound plays before the vibration starts; either can be requested alone. Both
            // flags false makes the call a no-op.
            if (beep)
                NotificationAudio.PlaySoundFile(soundType);

            // The flash flag is accepted but never read, so passing true has no effect.
            if (vibrate)
                Vibrate();
        }
    }
}
