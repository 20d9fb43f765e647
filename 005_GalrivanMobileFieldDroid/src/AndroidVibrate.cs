/*
 * Vibrates the device for a given number of milliseconds through the Android Vibrator system
 * service. It logs and returns when no vibrator exists, and reports failures through
 * FieldApplication.TrackException instead of throwing.
 */
using System;
using Android.Content;
using Galrivan.Mobile.Field.Common.CoreApplication;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Droid
{
    public class AndroidVibrate : IVibrate
    {
        public void Vibrate(int milliseconds)
        {
            // The using block disposes the Java wrapper after each call.
            using (var vibrator = (Android.OS.Vibrator)Forms.Context.GetSystemService("vibrator"))
            {
                if (!vibrator.HasVibrator)
                {
                    Console.WriteLine("Android device does not have vibrator.");
                    return;
                }

                // Negative durations are clamped to zero, so -50 becomes 0.
                if (milliseconds < 0)
                {
                    milliseconds = 0;
                }

                try
                {
                    vibrator.Vibrate(milliseconds);
                }
                catch (Exception exception)
                {
                    FieldApplication.TrackException(exception);
                    Console.WriteLine("Unable to vibrate Android device, ensure VIBRATE permission is set.");
                }
            }
        }
    }
}
