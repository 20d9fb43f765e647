/*
 * Satisfies the telemetry interface with methods that return immediately, so every event, trace,
 * metric and exception passed in is discarded and nothing leaves the device.
 */
using System;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using System.Collections.Generic;

namespace Galrivan.Mobile.Field.Droid
{
    /// <summary>
    /// Internal, so only code in this assembly, such as AndroidApplicationObjects, can construct
    /// it.
    /// </summary>
    internal class AndroidTelemetryManager : ITelemetryManager
    {
        public void TrackEvent(string eventName)
        {
            return;
        }

        public void TrackEvent(string eventName, Dictionary<string, string> properties, Dictionary<string, double> measurements)
        {
            return;
        }

        public void TrackTrace(string message)
        {
            return;
        }

        public void TrackMetric(string name, double value, Dictionary<string, string> properties)
        {
            return;
        }


        public void TrackManagedException(Exception exception, bool handled)
        {
            return;
        }
    }
}
