using System;
using System.Threading;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    public static class ThreadHelper
    {
        /// <summary>
        /// Zero until Initialize is called, so Initialize has to run on the UI thread before
        /// RunOnMainThread is used.
        /// </summary>
        public static int MainThreadId { get; private set; }

        public static void Initialize()
        {
            MainThreadId = Environment.CurrentManagedThreadId;
        }

        /// <summary>
        /// Runs the given action on the main thread if called from a background thread,
        /// else runs the action directly.
        /// </summary>
        /// <param name="action">The action to be run</param>
        public static void RunOnMainThread(Action action)
        {
            //Follows the same logic as UI.Thread in Android
            if (Environment.CurrentManagedThreadId != MainThreadId)
            {
                // Queued rather than waited for: the caller continues before the action runs.
                Device.BeginInvokeOnMainThread(action);
            }
            else
            {
                action();
            }
        }
    }
}
