namespace Galrivan.Mobile.Field.Common.CoreApplication.Services.Geolocation
{
    /// <summary>
    /// Why no position could be had (PositionErrorEventArgs.Error); Geolocator maps the platform's
    /// errors onto it.
    /// </summary>
    public enum GeolocationError
    {
        Unknown = 0,
        PositionUnavailable,
        Unauthorized
    }
}
