/*
 * Photo category; Unknown (0) is the default, AdHoc is 1.
 */
namespace Galrivan.Mobile.Common.Enumerations
{
    public enum PhotoType
    {
        Unknown, // 0
        AdHoc // 1
    }
}
