/*
 * Whether to mark RIVA requests (0) or non-RIVA requests (1).
 */
namespace Galrivan.Mobile.Common.Enumerations
{
    public enum RivaMarker
    {
        MarkRIVARequests,
        MarkNoneRIVARequests
    };
}
