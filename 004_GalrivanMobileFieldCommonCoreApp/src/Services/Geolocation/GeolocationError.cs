namespace Galrivan.Mobile.Field.Common.CoreApplication.Services.Geolocation
{
    /// <summary>
    /// Why no position could be had: no fix, no permission, or anything else.
    /// </summary>
    public enum GeolocationError
    {
        Unknown,
        PositionUnavailable,
        Unauthorized
    }
}
