using System;
using System.Globalization;
using Galrivan.Mobile.Field.Common.Core.Logging;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using IdentityModel.OidcClient;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Auth
{
    /// <summary>
    /// Keeps the sign-in tokens (identity, access, refresh) of the signed-in user, and the device's
    /// licence with its time stamp, in the secure settings. The tokens belong to the user of the last
    /// SaveTokens; the licence belongs to the device ("SYSTEM").
    /// </summary>
    public class AuthTokenHelper : IAuthTokenHelper
    {
        private const string SystemUserName = "SYSTEM";
        private const string LicenseKey = "License";
        private const string LicenseTimeStampKey = "LicenseTimeStamp";
        private const string ExpirationKey = "AccessTokenExpiration";

        private readonly ISecureSettings m_SecureSettings;
        private string m_UserName;

        public AuthTokenHelper(ISecureSettings secureSettings)
        {
            m_SecureSettings = secureSettings;
        }

        /// <summary>
        /// Stores the tokens of a successful log-on under the user; false when the log-on failed or
        /// the store refused them.
        /// </summary>
        public bool SaveTokens(string user, LoginResult loginResult)
        {
            if (string.IsNullOrEmpty(user) || loginResult == null || loginResult.IsError)
            {
                return false;
            }
            try
            {
                m_SecureSettings.AddOrUpdateSetting(user, TokenType.Identity.ToString(), loginResult.IdentityToken);
                m_SecureSettings.AddOrUpdateSetting(user, TokenType.Access.ToString(), loginResult.AccessToken);
                m_SecureSettings.AddOrUpdateSetting(user, TokenType.Refresh.ToString(), loginResult.RefreshToken ?? string.Empty);
                m_SecureSettings.AddOrUpdateSetting(user, ExpirationKey, loginResult.AccessTokenExpiration.ToString("o", CultureInfo.InvariantCulture));
                m_UserName = user;
                return true;
            }
            catch (Exception e)
            {
                Logger.Default?.Warn("Tokens not stored", e);
                return false;
            }
        }

        public string GetTokenAsString(TokenType tt)
        {
            return GetToken(tt)?.RawToken;
        }

        /// <summary>
        /// The signed-in user's token, or null when there is none. The access token expires at the
        /// time the service gave; the identity and refresh tokens are not timed here.
        /// </summary>
        public Token GetToken(TokenType tt)
        {
            if (string.IsNullOrEmpty(m_UserName))
            {
                return null;
            }
            var raw = m_SecureSettings.GetSetting(m_UserName, tt.ToString());
            if (string.IsNullOrEmpty(raw))
            {
                return null;
            }
            var expiresAt = DateTimeOffset.MaxValue;
            if (tt == TokenType.Access)
            {
                DateTimeOffset.TryParse(m_SecureSettings.GetSetting(m_UserName, ExpirationKey), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out expiresAt);
            }
            return new Token(raw, expiresAt);
        }

        /// <summary>
        /// Replaces the signed-in user's access and refresh tokens after a refresh; the new access
        /// token's expiry is read from it.
        /// </summary>
        public bool UpdateAccessToken(string accessToken, string refreshToken)
        {
            if (string.IsNullOrEmpty(m_UserName) || string.IsNullOrEmpty(accessToken))
            {
                return false;
            }
            m_SecureSettings.AddOrUpdateSetting(m_UserName, TokenType.Access.ToString(), accessToken);
            m_SecureSettings.AddOrUpdateSetting(m_UserName, ExpirationKey, JwtExpiry(accessToken).ToString("o", CultureInfo.InvariantCulture));
            if (!string.IsNullOrEmpty(refreshToken))
            {
                m_SecureSettings.AddOrUpdateSetting(m_UserName, TokenType.Refresh.ToString(), refreshToken);
            }
            return true;
        }

        /// <summary>
        /// Forgets the signed-in user's tokens.
        /// </summary>
        public void ClearCachedTokens()
        {
            if (string.IsNullOrEmpty(m_UserName))
            {
                return;
            }
            foreach (var key in new[] { TokenType.Identity.ToString(), TokenType.Access.ToString(), TokenType.Refresh.ToString(), ExpirationKey })
            {
                m_SecureSettings.RemoveSetting(m_UserName, key);
            }
            m_UserName = null;
        }

        /// <summary>
        /// Stores the licence the server gave this device and the time until which it holds.
        /// </summary>
        public bool SaveLicenseInformation(Comms.Messages.LicenseType license, DateTimeOffset licenseTimeStamp)
        {
            m_SecureSettings.AddOrUpdateSetting(SystemUserName, LicenseKey, license.ToString());
            m_SecureSettings.AddOrUpdateSetting(SystemUserName, LicenseTimeStampKey, licenseTimeStamp.ToString("o", CultureInfo.InvariantCulture));
            return true;
        }

        /// <summary>
        /// The stored licence's name (a LicenseType), or null when the device has none.
        /// </summary>
        public string GetLicense()
        {
            return m_SecureSettings.GetSetting(SystemUserName, LicenseKey);
        }

        /// <summary>
        /// The stored licence's time stamp, or DateTimeOffset.MinValue when there is none.
        /// </summary>
        public DateTimeOffset GetLicenseTimeStamp()
        {
            return DateTimeOffset.TryParse(m_SecureSettings.GetSetting(SystemUserName, LicenseTimeStampKey), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var timeStamp)
                ? timeStamp
                : DateTimeOffset.MinValue;
        }

        /// <summary>
        /// True while a licence is stored and its time has not passed; a licence whose time has
        /// passed is removed.
        /// </summary>
        public bool CheckAndSetLicenceAvailability()
        {
            if (string.IsNullOrEmpty(GetLicense()))
            {
                return false;
            }
            if (GetLicenseTimeStamp() > DateTimeOffset.UtcNow)
            {
                return true;
            }
            m_SecureSettings.RemoveSetting(SystemUserName, LicenseKey);
            m_SecureSettings.RemoveSetting(SystemUserName, LicenseTimeStampKey);
            return false;
        }

        /// <summary>
        /// The "exp" time of a JWT access token; now when it has none (the token is then renewed
        /// at its next use).
        /// </summary>
        private static DateTimeOffset JwtExpiry(string jwt)
        {
            var parts = jwt.Split('.');
            if (parts.Length == 3)
            {
                try
                {
                    var payload = parts[1].Replace('-', '+').Replace('_', '/');
                    payload = payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '=');
                    var claims = Newtonsoft.Json.Linq.JObject.Parse(System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(payload)));
                    var exp = claims.Value<long?>("exp");
                    if (exp.HasValue)
                    {
                        return DateTimeOffset.FromUnixTimeSeconds(exp.Value);
                    }
                }
                catch (Exception e)
                {
                    Logger.Default?.Warn("Access token unreadable", e);
                }
            }
            return DateTimeOffset.UtcNow;
        }
    }
}
