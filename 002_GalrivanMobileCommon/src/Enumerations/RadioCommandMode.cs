/*
 * Radio command modes; Undefined is 0 and so the default value.
 */
namespace Galrivan.Mobile.Common.Enumerations
{
    public enum RadioCommandMode
    {
        Undefined,
        TargetedRead,
        ReadAhead,
        ReadAny,
        Continuous,
        ReadEndpoints,
        ActiveReadEndpoints
    };
}
