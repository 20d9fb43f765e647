/*
 * Contract for saving OIDC login tokens per user along with license data; TokenType picks the
 * identity, access or refresh token to read back, either raw as a string or as a Token.
 */
using System;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using IdentityModel.OidcClient;
using Galrivan.Mobile.Comms.Messages;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Auth
{
    public enum TokenType { Identity, Access, Refresh };

    public interface IAuthTokenHelper
    {
        bool SaveTokens(string user, LoginResult loginResult);
        string GetTokenAsString(TokenType tt);
        Token GetToken(TokenType tt);
        bool UpdateAccessToken(string accessToken, string refreshToken);
        void ClearCachedTokens();
        bool SaveLicenseInformation(Comms.Messages.LicenseType license, DateTimeOffset licenseTimeStamp);
        string GetLicense();
        DateTimeOffset GetLicenseTimeStamp();
        /// <summary>
        /// Returns whether a license is available, and sets that state as it checks.
        /// </summary>
        bool CheckAndSetLicenceAvailability();
    }
}
