/*
 * Flattens an exception and everything nested in it into one string of messages joined by a
 * separator.
 */
using System;

namespace Galrivan.Mobile.Common.Extensions
{
    public static class ExceptionExtensions
    {
        public static string GetAllMessages(this Exception e, string separator = " : ")
        {
            string result = string.Empty;
            // A null exception yields an empty string, not null.
            if (e == null)
            {
                return result;
            }

            if (e is AggregateException)
            {
                // Flatten unwraps nested AggregateExceptions, so each non-aggregate inner
                // exception is joined once; two inners with messages A and B give "A : B".
                foreach (var exception in (e as AggregateException).Flatten().InnerExceptions)
                {
                    result += (result.Length == 0 ? string.Empty : separator) + GetMessage(exception, separator);
                }
            }
            else
            {
                result = GetMessage(e, separator);
            }

            return result;
        }

        private static string GetMessage(Exception e, string separator)
        {
            if (e.InnerException == null)
            {
                return e.Message;
            } 

            // GetMessage and GetAllMessages recurse into each other down the InnerException chain,
            // so an AggregateException found deeper as an inner exception is expanded too.
            return e.Message + separator + GetAllMessages(e.InnerException, separator);
        }
    }
}
