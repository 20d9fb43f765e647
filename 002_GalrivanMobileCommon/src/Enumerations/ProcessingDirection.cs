/*
 * Processing order: FrontToBack (0, the default) or BackToFront (1).
 */
namespace Galrivan.Mobile.Common.Enumerations
{
    public enum ProcessingDirection
    {
        FrontToBack,
        BackToFront
    };
}
