/*
 * Which page to move to: first, previous, next or last.
 */
namespace Galrivan.Mobile.Common.Enumerations
{
    public enum PageChangeType
    {
        First,
        Previous,
        Next,
        Last
    };
}
