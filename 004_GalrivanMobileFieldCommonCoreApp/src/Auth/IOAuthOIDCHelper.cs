using System.Threading.Tasks;
using IdentityModel.OidcClient;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Auth
{
    /// <summary>
    /// Wraps the OidcClient flow. GetAccessToken may return null on failure, so callers must check
    /// for it.
    /// </summary>
    public interface IOAuthOIDCHelper
    {
        /// <summary>
        /// Get the Access Token, first checking the cache.  If not found in e-cache
        /// do server request for access token
        /// </summary>
        /// <returns>the access token (encoded as a string) or null on failure</returns>
        Task<IToken> GetAccessToken();

        Task<OidcClient> GetOidcClient();

        Task<string> ValidateLogon(LoginResult loginResult);
    }
}
