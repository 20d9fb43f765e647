/*
 * Builds one log entry from the level, a UTC timestamp, the caller's file path, line number and
 * member name, the managed thread id, and the message. Message lines that mention a quoted
 * PASSWORD are masked first. When an exception is given, its message, its inner exception's
 * message and its stack trace follow on separate lines. The entry always ends with a newline, so
 * entries can be appended one after another.
 */
using System;
using System.Linq;
using System.Text;

namespace Galrivan.Mobile.Common.Logging
{
    public class DefaultLogFormatter : ILogFormatter
    {
        public string FormatMessage(string logLevel, string message, 
                                    string memberName, string sourceFilePath, int sourceLineNumber, Exception ex = null)
        {
            //Used to mask messages that contain a password, cause its not needed in our logs
            var _logMessage = new StringBuilder ();
            _logMessage.Append(logLevel.ToString());
            _logMessage.Append (" ");
			// The "hh" and "tt" parts give a 12-hour clock with an AM/PM marker, so 14:05 UTC
			// prints as 02:05 … PM.
			_logMessage.Append (DateTime.Now.ToUniversalTime().ToString ("MM/dd/yyyy hh:mm:ss.fff tt"));
			_logMessage.Append (": ");
            _logMessage.Append (sourceFilePath);
            _logMessage.Append ("(");
            _logMessage.Append (sourceLineNumber.ToString());
            _logMessage.Append (") ");
            _logMessage.Append (memberName);
            _logMessage.Append (" (");
            _logMessage.Append (Environment.CurrentManagedThreadId);
            _logMessage.Append (") ");
            // The match ignores case but needs the quotes, so "Password" matches and a bare
            // Password does not. Message must not be null. Each matching line is replaced whole,
            // so other text on it is lost. If the message breaks lines differently from
            // Environment.NewLine, it stays one part and is replaced whole.
            if (message.ToUpperInvariant ().Contains ("\"PASSWORD\""))
            {
                var _messageParts = message.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
                for (int i = 0; i < _messageParts.Count(); i++)
                {
                    if (_messageParts[i].ToUpperInvariant().Contains("\"PASSWORD\""))
                    {
                        _messageParts[i] = "Password: REMOVED FOR SECURITY";
                    }
                }
                message = String.Join(Environment.NewLine,_messageParts);
            }
            _logMessage.Append (message);

            if (ex != null)
            {
                _logMessage.Append (Environment.NewLine);
                _logMessage.Append ("EXCEPTION: ");
                _logMessage.Append (ex.Message);

                // Only the first inner exception's message is written; deeper ones are omitted.
                if (ex.InnerException != null)
                {
                    _logMessage.Append (Environment.NewLine);
                    _logMessage.Append ("INNER EXCEPTION: ");
                    _logMessage.Append (ex.InnerException.Message);
                }
                
                if (!string.IsNullOrWhiteSpace (ex.StackTrace))
                {
                    _logMessage.Append(Environment.NewLine);
                    _logMessage.Append("STACK TRACE: ");
                    _logMessage.Append (ex.StackTrace);
                }
            }
            _logMessage.Append (Environment.NewLine);

            return _logMessage.ToString ();
        }
    }
}
