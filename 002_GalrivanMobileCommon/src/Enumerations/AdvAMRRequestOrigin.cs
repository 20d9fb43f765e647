namespace Galrivan.Mobile.Common.Enumerations
{
    /// <summary>
    /// Where a two-way request came from: sent down with the route, or added on the device.
    /// </summary>
    public enum AdvAMRRequestOrigin
    {
        Route = 0,
        Device
    }
}
