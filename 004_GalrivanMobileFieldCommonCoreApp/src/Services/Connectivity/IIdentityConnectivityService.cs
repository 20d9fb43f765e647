namespace Galrivan.Mobile.Field.Common.CoreApplication.Services.Connectivity
{
    /// <summary>
    /// Reachability of the sign-in (identity) service, handed to the log-on code. The callers use
    /// no member of it yet.
    /// </summary>
    public interface IIdentityConnectivityService
    {
    }
}
