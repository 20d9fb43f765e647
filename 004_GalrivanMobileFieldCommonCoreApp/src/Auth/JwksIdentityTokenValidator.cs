/*
 * Validates an OpenID Connect identity token synchronously. It splits the compact JWT and checks
 * the RS256 signature against a key from the provider's key set, then checks issuer, audience and
 * expiry in that order. The first failed check returns an error result with a code and a
 * description. On success, every payload property becomes claims on the returned user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using IdentityModel;
using IdentityModel.OidcClient;
using IdentityModel.OidcClient.Results;
using Newtonsoft.Json.Linq;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Auth
{
    /// <summary>
    /// Checks the sign-in service's identity token (a JWT signed with RS256) against the keys its
    /// discovery document names (JWKS), and its issuer, audience and lifetime; gives its claims as
    /// the signed-in user.
    /// </summary>
    public class JwksIdentityTokenValidator : IIdentityTokenValidator
    {
        /// <summary>
        /// Validation does no waiting, so the finished result is wrapped in an already completed
        /// task.
        /// </summary>
        public Task<IdentityTokenValidationResult> ValidateAsync(string identityToken, OidcClientOptions options, CancellationToken cancellationToken = default)
        {
            return Task.FromResult(Validate(identityToken, options));
        }

        private static IdentityTokenValidationResult Validate(string identityToken, OidcClientOptions options)
        {
            // A compact JWS has exactly three dot-separated parts (header, payload and signature);
            // anything else is rejected before decoding.
            var parts = identityToken.Split('.');
            if (parts.Length != 3)
            {
                return Error("invalid_token", "not a signed JWT");
            }

            JObject header, payload;
            // Bad base64url or JSON in either part throws, and the exception message becomes the
            // error description.
            try
            {
                header = JObject.Parse(Encoding.UTF8.GetString(Base64Url.Decode(parts[0])));
                payload = JObject.Parse(Encoding.UTF8.GetString(Base64Url.Decode(parts[1])));
            }
            catch (Exception e)
            {
                return Error("invalid_token", e.Message);
            }

            var algorithm = (string)header["alg"];
            // Only RS256 is accepted. Any other alg, or a missing one, fails as invalid_signature.
            if (algorithm != "RS256")
            {
                return Error("invalid_signature", "unsupported algorithm " + algorithm);
            }
            var kid = (string)header["kid"];
            // Picks the first RSA key whose kid matches. When the header has no kid, the first RSA
            // key in the set is used. A missing key set also ends in the no-key error.
            var key = options.ProviderInformation.KeySet?.Keys.FirstOrDefault(k => k.Kty == "RSA" && (kid == null || k.Kid == kid));
            if (key == null)
            {
                return Error("invalid_signature", "no key for the token");
            }
            using (var rsa = RSA.Create())
            {
                // Rebuilds the public key from the key's base64url modulus and exponent. It then
                // checks the signature over the ASCII bytes of header.payload with SHA-256 and
                // PKCS#1 v1.5 padding, as RS256 defines.
                rsa.ImportParameters(new RSAParameters { Modulus = Base64Url.Decode(key.N), Exponent = Base64Url.Decode(key.E) });
                if (!rsa.VerifyData(Encoding.ASCII.GetBytes(parts[0] + "." + parts[1]), Base64Url.Decode(parts[2]), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1))
                {
                    return Error("invalid_signature", "signature does not match");
                }
            }

            // Exact string comparison; a missing iss reads as null.
            if ((string)payload["iss"] != options.ProviderInformation.IssuerName)
            {
                return Error("invalid_token", "wrong issuer");
            }
            var audience = payload["aud"];
            // aud may be a single string or an array, and both become a list, so the client id
            // only has to be one of the audiences.
            var audiences = audience is JArray array ? array.Values<string>() : new[] { (string)audience };
            if (!audiences.Contains(options.ClientId))
            {
                return Error("invalid_token", "wrong audience");
            }
            var expires = payload.Value<long?>("exp");
            // exp is in Unix seconds, and the skew extends it: exp 1000 with a 5-minute skew stays
            // valid until 1300. A token without exp is rejected.
            if (expires == null || DateTimeOffset.FromUnixTimeSeconds(expires.Value) + options.ClockSkew < DateTimeOffset.UtcNow)
            {
                return Error("invalid_token", "token expired");
            }

            var claims = new List<Claim>();
            // Each payload property becomes claims of the same name; an array gives one claim per
            // element, so two roles give two role claims.
            foreach (var property in payload.Properties())
            {
                var values = property.Value is JArray list ? list.Select(v => v.ToString()) : new[] { property.Value.ToString() };
                claims.AddRange(values.Select(v => new Claim(property.Name, v)));
            }
            // Name and role claims are taken from the name and role properties, so the identity's
            // Name is the token's name claim.
            return new IdentityTokenValidationResult
            {
                User = new ClaimsPrincipal(new ClaimsIdentity(claims, "oidc", JwtClaimTypes.Name, JwtClaimTypes.Role)),
                SignatureAlgorithm = algorithm
            };
        }

        /// <summary>
        /// Builds a failure result carrying only the error code and description; User is left
        /// unset.
        /// </summary>
        private static IdentityTokenValidationResult Error(string error, string description)
        {
            return new IdentityTokenValidationResult { Error = error, ErrorDescription = description };
        }
    }
}
