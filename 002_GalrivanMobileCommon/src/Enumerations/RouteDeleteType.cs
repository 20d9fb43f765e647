/*
 * Whether a route was deleted and, if so, by the user or by communications.
 */
namespace Galrivan.Mobile.Common.Enumerations
{
    public enum RouteDeleteType
    {
        NotDeleted,
        ManualByUser,
        AutomaticByComms
    }
}
