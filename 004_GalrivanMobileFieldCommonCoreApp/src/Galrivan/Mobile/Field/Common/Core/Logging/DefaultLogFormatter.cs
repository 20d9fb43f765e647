/*
 * Turns one log call into a single text record: level, UTC timestamp, caller file and line, member
 * name and thread id, then the message, then any exception details, ending in a newline. Before
 * the message is added, any line naming a quoted password key is replaced. It keeps no state, so
 * one instance can format every call.
 */
using System;
using System.Linq;
using System.Text;
using Galrivan.Mobile.Field.CoreApplication.Interfaces;

namespace Galrivan.Mobile.Field.Common.Core.Logging
{
	/// <summary>
	/// DefaultLogFormatter
	/// </summary>
	public class DefaultLogFormatter : ILogFormatter
	{
		/// <summary>
		///  formats the message.
		/// </summary>
		/// <param name="logLevel">Log level.</param>
		/// <param name="message">Message.</param>
		/// <param name="memberName">Member name.</param>
		/// <param name="sourceFilePath">Source file path.</param>
		/// <param name="sourceLineNumber">Source line number.</param>
		/// <param name="ex">Ex.</param>
		public string FormatMessage(string logLevel, 
			string message, 
			string memberName, 
	        string sourceFilePath, 
			int sourceLineNumber, 
			Exception ex = null)
		{
			var sb = new StringBuilder();
			sb.Append(logLevel.ToString());
			sb.Append(" ");
			// The time is converted to UTC but printed on a 12-hour clock with an AM/PM marker, so
			// 1:05 pm UTC prints as 01:05:00.000 PM.
			sb.Append(DateTime.Now.ToUniversalTime().ToString("MM/dd/yyyy hh:mm:ss.fff tt"));
			sb.Append(": ");
			sb.Append(sourceFilePath);
			sb.Append("(");
			sb.Append(sourceLineNumber.ToString());
			sb.Append(") ");
			sb.Append(memberName);
			sb.Append(" (");
			sb.Append(Environment.CurrentManagedThreadId);
			sb.Append(") ");
			// The whole-message check is case-insensitive and skips splitting when the key is
			// absent. The message must be non-null, since it is upper-cased first.
			if (message.ToUpperInvariant().Contains("\"PASSWORD\""))
			{
				//don't display the password
				string[] list = message.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
				for (int i = 0; i < list.Count(); i++)
				{
					if (list[i].ToUpperInvariant().Contains("\"PASSWORD\""))
					{
						// Only lines that hold the quoted key are swapped. For the lines {,
						// "Password":"x" and }, the middle one is replaced and the other two are
						// kept.
						list[i] = "Password: REMOVED FOR SECURITY";
					}
				}
				message = string.Join(Environment.NewLine, list);
			}

			sb.Append(message);
			if (ex != null)
			{
				sb.Append(Environment.NewLine);
				sb.Append("EXCEPTION: ");
				sb.Append(ex.Message);
				// Only the first inner exception's message is written; deeper ones are not.
				if (ex.InnerException != null)
				{
					sb.Append(Environment.NewLine);
					sb.Append("INNER EXCEPTION: ");
					sb.Append(ex.InnerException.Message);
				}
				if (!string.IsNullOrWhiteSpace(ex.StackTrace))
				{
					sb.Append(Environment.NewLine);
					sb.Append("STACK TRACE: ");
					sb.Append(ex.StackTrace);
				}
			}
			sb.Append(Environment.NewLine);
			return sb.ToString();
		}
	}
}
