/*
 * Adapts the radio library's logging interface onto the application ILogger, so radio diagnostics
 * go to the same log. The reported level is a numeric cast of the logger's own level, and each
 * entry is sent to the logger method that matches its level.
 */
using Galrivan.Mobile.Field.CoreApplication.Interfaces;
using Galrivan.Mobile.Radio.Diagnostics;
namespace Galrivan.Mobile.Field.Common.Core.Logging
{
	/// <summary>
	/// Radio log provider.
	/// </summary>
	public class RadioLogProvider : Galrivan.Mobile.Radio.Diagnostics.ILogProvider
	{
		#region Constructor
		public RadioLogProvider(ILogger logger)
		{
			this.Logger = logger;
		}
		#endregion

		#region properties
		/// <summary>
		/// Gets the logger.
		/// </summary>
		/// <value>The logger.</value>
		ILogger Logger{ get; set; } 

		/// <summary>
		/// Gets the log level.
		/// </summary>
		/// <value>The log level.</value>
		public Radio.Diagnostics.LogLevel LogLevel
		{
			// The enums are matched by number, not by name, so both must keep the same values.
			get { return (Radio.Diagnostics.LogLevel)this.Logger.LogLevel; }
		}


		#endregion

		#region public
		/// <summary>
		/// Write to the log.
		/// </summary>
		/// <param name="message">Message.</param>
		public void WriteToLog(ILogEntry message)
		{
			// An entry whose level is not one of the five listed falls to the default case and is
			// not logged.
			switch (message.LogLevel)
			{
                case Radio.Diagnostics.LogLevel.Critical:
					this.Logger.Critical(message.Message.ToString());
					break;
                case Radio.Diagnostics.LogLevel.Error:
					this.Logger.Error(message.Message.ToString());
					break;
                case Radio.Diagnostics.LogLevel.Warning:
					this.Logger.Warn(message.Message.ToString());
					break; 
                case Radio.Diagnostics.LogLevel.Information:
					this.Logger.Info(message.Message.ToString());
					break;
                // Verbose entries are written at Debug level.
                case Radio.Diagnostics.LogLevel.Verbose:
					this.Logger.Debug(message.Message.ToString());
					break;
                default:
					break;
			}
		}
		#endregion
	}
}
