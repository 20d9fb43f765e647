/*
 * Request mode, with None as zero and one other mode at 1.
 */
namespace Galrivan.Mobile.Common.Enumerations
{
    public enum RequestModeType
    {
        None = 0,
        OpenWay = 1
    };
}
