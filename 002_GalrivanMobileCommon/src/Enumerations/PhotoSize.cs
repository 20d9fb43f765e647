/*
 * Photo size variant: compressed (0, the default) or original (1).
 */
namespace Galrivan.Mobile.Common.Enumerations
{
    public enum PhotoSize
    {
        Compressed, // 0
        Original // 1
    }
}
