using System;
using System.Threading;
using System.Threading.Tasks;


namespace Galrivan.Mobile.Common.Helpers
{
    /// <summary>
    /// This is the platform specific implementation of the timer
    /// </summary>
    public sealed class Timer : CancellationTokenSource, ITimer
    {
        /// <summary>
        /// Kept in a field so Finish can invoke the same callback that Start registered; calling
        /// Finish before Start leaves it null.
        /// </summary>
        private Action _callback;

        /// <summary>
        /// Cancel the operation
        /// </summary>
        void ITimer.Cancel()
        {
            Cancel();
        }

        /// <summary>
        /// Start the counting for the timer
        /// </summary>
        /// <param name="callback">delegate to call when executed</param>
        /// <param name="dueTime">duetime before executing</param>
        public void Start(Action callback, int dueTime)
        {
            _callback = callback;
            // The continuation is skipped when the delay is cancelled, so Cancel, Dispose and
            // Finish all stop the pending callback; passing CancellationToken.None keeps
            // cancellation of the continuation itself from firing it.
            Task.Delay(dueTime, Token).ContinueWith(t => _callback(),
                                                    CancellationToken.None,
                                                    TaskContinuationOptions.NotOnFaulted |
                                                    TaskContinuationOptions.NotOnCanceled |
                                                    TaskContinuationOptions.ExecuteSynchronously,
                                                    TaskScheduler.Default);
        }

        /// <summary>
        /// Finish the operation immediately
        /// </summary>
        public void Finish()
        {
            // Cancelling first stops the delayed continuation, so the callback runs only once,
            // here, and not again when the delay ends.
            if (_callback == null || IsCancellationRequested)
                return;
            Cancel();
            _callback();
        }


        /// <summary>
        /// Dispose the timer
        /// </summary>
        public void Dispose()
        {
            // Only cancels the token source; the callback is not invoked.
            Cancel();
        }
    }
}
