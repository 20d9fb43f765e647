/*
 * Public key format: undefined (0), RSA XML, or RSA blob.
 */
namespace Galrivan.Mobile.Common.Enumerations
{
    public enum PublicKeyType
    {
        Undefined,
        RSAXML,
        RSABLOB
    }
}
