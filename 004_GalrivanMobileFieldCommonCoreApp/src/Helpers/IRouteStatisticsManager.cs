using System;
using Galrivan.Mobile.Common.Enumerations;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    /// <summary>
    /// UserStatisticsEventHandler updates counters per event type. NextReadOrderValue is per route,
    /// while NextProcessedValue has no route argument.
    /// </summary>
    public interface IRouteStatisticsManager
    {
		#region Events Handlers

		/// <summary>
		/// Handles the individual events and updates necessary variables.
		/// </summary>
		/// <param name="statsType">Type of the stats.</param>
		void UserStatisticsEventHandler (UserStatisticsType statsType);

		#endregion

		#region Global Variables
        TimeSpan MarkedElapsedTime { get; }
        int NextReadOrderValue(string routeID);
        int NextProcessedValue();
    #endregion
    }
}
