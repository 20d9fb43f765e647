/*
 * Declares telemetry calls: named events with optional string properties and numeric measurements,
 * trace messages, metrics with properties, and managed exceptions flagged as handled or not.
 */
using System;
using System.Collections.Generic;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Interfaces
{
    public interface ITelemetryManager
    {
        void TrackEvent(String eventName);

        void TrackEvent(string eventName, Dictionary<string, string> properties, Dictionary<string, double> measurements);

        void TrackTrace(String message);

        void TrackMetric(string name, double value, Dictionary<string, string> properties);

        void TrackManagedException(Exception exception, bool handled);
    }
}
