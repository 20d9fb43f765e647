/*
 * Outcome of a page change: success, or which limit stopped it.
 */
namespace Galrivan.Mobile.Common.Enumerations
{
    public enum PageChangeResult
    {
        Success,
        LastPage,
        FirstPage,
        LastPageNewService,
        NextMissedReadEnd
    };
}
