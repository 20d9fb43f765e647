/*
 * Token contract giving its raw string form and whether it has expired.
 */
namespace Galrivan.Mobile.Field.Common.CoreApplication.Data
{
    public interface IToken
    {
        string RawToken { get; }
        bool IsExpired { get; }
    }
}
