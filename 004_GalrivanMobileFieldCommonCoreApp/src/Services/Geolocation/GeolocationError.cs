namespace Galrivan.Mobile.Field.Common.CoreApplication.Services.Geolocation
{
    /// <summary>
    /// Why the geolocator could not give a position (PositionErrorEventArgs.Error).
    /// </summary>
    public enum GeolocationError
    {
        Unknown,
        PositionUnavailable,
        Unauthorized
    }
}
