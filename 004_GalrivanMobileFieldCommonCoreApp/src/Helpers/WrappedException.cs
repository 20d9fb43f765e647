using System;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    /// <summary>
    ///	The purpose of this class is to be able to wrap platform specific exceptions in one exception type
    ///	exception handling components can check the Inner Exception to see the actual cause of the error
    /// </summary>
    public class WrappedException : Exception
    {

        /// <summary>
        /// The message is copied from the wrapped exception, which is kept in Exception and not in
        /// InnerException. A null argument throws NullReferenceException here.
        /// </summary>
        public WrappedException(Exception e) : base(e.Message)
        {
            this.Exception = e;
        }

        public Exception Exception { get; set; }
    }
}
