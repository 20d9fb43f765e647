using System;

namespace Galrivan.Mobile.Common.Helpers
{
    /// <summary>
    /// An interface to provide timing functionality
    /// </summary>
    public interface ITimer : IDisposable
    {
        /// <summary>
        /// Runs a passed function after specified amount of time
        /// </summary>
        /// <param name="callback">A function that is called after timer ends</param>
        /// <param name="dueTime">Delay before calling the callback is over</param>
        void Start(Action callback, int dueTime);
        /// <summary>
        /// Forces a call to the callback before delay finishes.
        /// 
        /// If Finish is called before Start then nothing happens.
        /// If Finsish is called twice then callack is called only once.
        /// </summary>
        void Finish();

        /// <summary>
        /// Cancels the timing process. If finish has already been called then this function does nothing.
        /// </summary>
        void Cancel();
    }
}
