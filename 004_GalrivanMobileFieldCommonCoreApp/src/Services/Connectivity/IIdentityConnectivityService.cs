using System.Threading.Tasks;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Services.Connectivity
{
    /// <summary>
    /// Reachability of the sign-in (identity) service, handed to the log-on code: online log-on is
    /// tried only while the service answers.
    /// </summary>
    public interface IIdentityConnectivityService
    {
        /// <summary>
        /// True when a sign-in service is set and answers its discovery request in time.
        /// </summary>
        Task<bool> IsIdentityServiceReachable();
    }
}
