/*
 * Names two bad-authorization response kinds: SCMRead (0) and AAMR (1).
 */
namespace Galrivan.Mobile.Common.Enumerations
{
    public enum BadAuthorizationResponseType
    {
        SCMRead = 0,
        AAMR = 1
    }
}
