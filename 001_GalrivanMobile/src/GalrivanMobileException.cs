/*
 * An exception type whose constructors forward their arguments unchanged to Exception.
 */
using System;

namespace Galrivan.Mobile
{
    public class GalrivanMobileException : Exception
    {
        public GalrivanMobileException()
        {
        }

        public GalrivanMobileException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Wraps a caught exception so its cause is preserved.
        /// </summary>
        public GalrivanMobileException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
