/*
 * Contract for an identified object that holds a GPS position with optional altitude.
 */
namespace Galrivan.Mobile.Common.Interfaces
{
    public interface IGPSCaptureObject
    {
        double Latitude { get; set; }
        double Longitude { get; set; }
        double? Altitude { get; set; }
        string Id { get; }
    }
}
