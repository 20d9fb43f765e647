using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Field.Droid;
using Xunit;

namespace Galrivan.Tests
{
    /// <summary>The Android head's secure settings and key store, on the phone stand-in with a fresh data folder.</summary>
    public class DroidTests
    {
        public DroidTests()
        {
            Environment.SetEnvironmentVariable("ANDROID_DATA_ROOT", Path.Combine(Path.GetTempPath(), "droid-tests-" + Guid.NewGuid().ToString("N")));
            AndroidStandIn.Phone.Install(typeof(AndroidSecureSettings).Assembly);
        }

        [Fact]
        public void SecureSettingsKeepEachUsersSettingsAcrossInstancesWithKeysIgnoringCase()
        {
            new AndroidSecureSettings().AddOrUpdateSetting("bob", "Token", "a");
            new AndroidSecureSettings().AddOrUpdateSetting("ann", "token", "b");
            new AndroidSecureSettings().AddOrUpdateSetting("bob", "TOKEN", "c");
            new AndroidSecureSettings().AddOrUpdateSetting("bob", "Site", "7");

            var settings = new AndroidSecureSettings();
            Assert.Equal(("c", "b", "7", null), (settings.GetSetting("bob", "token"), settings.GetSetting("ann", "Token"), settings.GetSetting("bob", "site"), settings.GetSetting("cy", "token")));

            settings.RemoveSetting("bob", "token");
            Assert.Equal(("7", null), (settings.GetSetting("bob", "site"), settings.GetSetting("bob", "token")));
            // Removing a user's last setting removes the user's account.
            settings.RemoveSetting("bob", "site");
            Assert.Equal(new[] { "ann" }, AndroidSecureSettings.FindAccountsForServiceAsync("IMA-Client").Result.ConvertAll(a => a.Username));
        }

        [Theory]
        [InlineData("", "key")]
        [InlineData("bob", "")]
        [InlineData(null, "key")]
        public void SecureSettingsRefuseAnEmptyUserOrKey(string user, string key)
        {
            var settings = new AndroidSecureSettings();
            Assert.Throws<ArgumentException>(() => settings.AddOrUpdateSetting(user, key, "v"));
            Assert.Throws<ArgumentException>(() => settings.GetSetting(user, key));
        }

        [Fact]
        public void CryptographyDecryptsWhatItsPublicKeyEncrypted()
        {
            var crypto = new AndroidCryptography(new AndroidSecureSettings());
            var publicKey = crypto.GetPublicKey(CryptographyKeyType.RSA, "device", true);
            Assert.Equal(PublicKeyType.RSABLOB, publicKey.KeyType);

            var sender = new RSACryptoServiceProvider();
            sender.ImportCspBlob(Convert.FromBase64String(publicKey.Key));
            Assert.True(sender.PublicOnly);
            byte[] cipher = sender.Encrypt(Encoding.UTF8.GetBytes("route 42"), true);

            // A new instance reads the same key back from secure settings.
            var again = new AndroidCryptography(new AndroidSecureSettings());
            Assert.Equal("route 42", Encoding.UTF8.GetString(again.Decrypt(CryptographyKeyType.RSA, "device", cipher)));
            Assert.Equal(publicKey.Key, again.GetPublicKey(CryptographyKeyType.RSA, "device", false).Key);
        }

        [Fact]
        public void CryptographyRefusesMissingKeysExistingKeysAndOtherKeyTypes()
        {
            var crypto = new AndroidCryptography(new AndroidSecureSettings());
            Assert.Throws<ArgumentOutOfRangeException>(() => crypto.GetPublicKey(CryptographyKeyType.RSA, "none", false));
            Assert.Throws<ArgumentOutOfRangeException>(() => crypto.Decrypt(CryptographyKeyType.RSA, "none", new byte[256]));
            crypto.CreateKey(CryptographyKeyType.RSA, "once");
            Assert.Throws<ArgumentOutOfRangeException>(() => crypto.CreateKey(CryptographyKeyType.RSA, "once"));
            Assert.Throws<ArgumentOutOfRangeException>(() => crypto.CreateKey(CryptographyKeyType.Undefined, "other"));
        }
    }
}
