using System;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Data
{
    /// <summary>
    /// A sign-in token (identity, access or refresh) with the time it stops being valid.
    /// </summary>
    public class Token : IToken
    {
        public Token(string rawToken, DateTimeOffset expiresAt)
        {
            RawToken = rawToken;
            ExpiresAt = expiresAt;
        }

        public string RawToken { get; }

        public DateTimeOffset ExpiresAt { get; }

        public bool IsExpired => DateTimeOffset.UtcNow >= ExpiresAt;
    }
}
