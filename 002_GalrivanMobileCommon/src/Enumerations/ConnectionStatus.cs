/*
 * Two states: Idle (0, the default) and Active (1).
 */
namespace Galrivan.Mobile.Common.Enumerations
{
    public enum ConnectionStatus
    {
        Idle = 0,
        Active = 1
    }
}
