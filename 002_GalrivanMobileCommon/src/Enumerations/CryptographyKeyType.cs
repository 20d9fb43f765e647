/*
 * Key types; Undefined is 0 and the default, and RSA is 1.
 */
namespace Galrivan.Mobile.Common.Enumerations
{
    public enum CryptographyKeyType
    {
        Undefined = 0,
        RSA = 1
    }
}
