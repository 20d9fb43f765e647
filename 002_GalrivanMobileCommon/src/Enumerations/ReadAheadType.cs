/*
 * Read-ahead mode: without read order (0) or following read order.
 */
namespace Galrivan.Mobile.Common.Enumerations
{
    public enum ReadAheadType
    {
        NoReadOrder,
        ReadOrder
    };
}
