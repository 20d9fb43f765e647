using System;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
	/// <summary>
	/// Description for the ITimer interface
	/// </summary>
	public interface ITimer : IDisposable
	{
        /// <summary>
        /// dueTime is in milliseconds when the implementation follows System.Threading timers; the
        /// callback runs once it elapses.
        /// </summary>
        void Start(Action callback, int dueTime);

        /// <summary>
        /// Finish and Cancel both end a pending timer; their exact difference depends on the
        /// implementation.
        /// </summary>
        void Finish();

        void Cancel();		
	}
}
