/*
 * Event data carrying a GeolocationError; only the constructor sets it, replacing the Unknown
 * default.
 */
using System;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Services.Geolocation
{
    public class PositionErrorEventArgs : EventArgs
    {
        public GeolocationError Error { get; private set; } = GeolocationError.Unknown;

        public PositionErrorEventArgs(GeolocationError e)
        {
            Error = e;
        }
    }
}
