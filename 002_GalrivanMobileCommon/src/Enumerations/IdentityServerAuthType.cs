namespace Galrivan.Mobile.Common.Enumerations
{
    /// <summary>
    /// TLSAuthentication is the implicit 0, so it is the default.
    /// </summary>
    public enum IdentityServerAuthType
    {
        // use Certificate Authorities provided by the OS (TLS, with or without client certificate)
        TLSAuthentication,
        // use mTLS body message security
        mTLSAuthentication,
    }
}
