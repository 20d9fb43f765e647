using System;
using System.Threading;
using System.Threading.Tasks;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    /// <summary>
    /// Each Start schedules a delay bound to this source's token, so once cancelled the instance
    /// cannot be restarted; the callback runs only if the delay completes.
    /// </summary>
    internal sealed class Timer : CancellationTokenSource, ITimer
    {
        #region Fields

        private Action _callback;
        #endregion Fields

        #region ITimer Implementations
        public void Start(Action callback, int dueTime)
        {
            _callback = callback;

            Task.Delay(dueTime, Token).ContinueWith(t =>
            {
                _callback();
            }, CancellationToken.None, TaskContinuationOptions.ExecuteSynchronously | TaskContinuationOptions.NotOnCanceled | TaskContinuationOptions.NotOnFaulted, TaskScheduler.Default);
        }

        void ITimer.Cancel()
        {
            Cancel();
        }
        public void Finish()
        {            
            Cancel();           
            // The callback runs right here on the caller's thread even though the pending delay
            // was just cancelled; before Start there is none to run.
            _callback?.Invoke();
        }

        public void Dispose()
        {
            Cancel();
        }
        #endregion
    }

}
