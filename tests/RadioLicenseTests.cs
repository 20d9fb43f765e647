/*
 * Checks that a license file is refused when its XML signature is missing or fails. The test
 * points the local application-data folder at a fresh temporary directory through XDG_DATA_HOME
 * and writes the license file there. It then expects LicenseController.GetLicenseService to throw.
 * The environment variable is process-wide state, so the class joins a collection whose tests
 * never run in parallel. The variable and the directory are restored and removed afterwards.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;
using Galrivan.Mobile.Radio.License;
using Xunit;

namespace Galrivan.Tests
{
    /// <summary>
    /// Tests in this collection run one at a time, because they change process-wide state:
    /// environment variables, the current platform and the fake serial port's queued data.
    /// </summary>
    [CollectionDefinition("RadioProcessState", DisableParallelization = true)]
    public class RadioProcessStateCollection
    {
    }

    [Collection("RadioProcessState")]
    public class RadioLicenseTests
    {
        private const string LicenseXml =
            "<License><ExpirationDate>01/01/2099</ExpirationDate><GalrivanApp></GalrivanApp>" +
            "<Endpoints><Endpoint Type=\"Endpoint100W\" Check=\"True\" Program=\"True\" Read=\"True\"/></Endpoints></License>";

        /// <summary>A license signed with a key of our own (not the license key), then edited.</summary>
        private static string ForgedLicense()
        {
            // Whitespace is kept exactly as loaded, so the signed text and the text that is later
            // verified stay alike.
            var doc = new XmlDocument { PreserveWhitespace = true };
            doc.LoadXml(LicenseXml);
            // The signature is valid for this fresh 2048-bit key but not for the license key, and
            // the key is discarded after signing.
            using (var rsa = RSA.Create(2048))
            {
                var signedXml = new SignedXml(doc) { SigningKey = rsa };
                var reference = new Reference { Uri = "" };
                reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
                signedXml.AddReference(reference);
                signedXml.ComputeSignature();
                // The Signature element goes inside the root, after the license content, and the
                // enveloped transform leaves it out of the digest.
                doc.DocumentElement.AppendChild(doc.ImportNode(signedXml.GetXml(), true));
            }
            // The date is changed after signing, so the digest no longer matches either, even
            // apart from the key.
            doc.GetElementsByTagName("ExpirationDate")[0].InnerText = "01/01/2100";
            return doc.OuterXml;
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void LicenseFileWhoseSignatureFailsIsRefused(bool signed)
        {
            // A unique folder name keeps runs from reading each other's license files.
            string dataHome = Path.Combine(Path.GetTempPath(), "galrivan-license-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dataHome);
            string previous = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataHome);
            try
            {
                string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SignedIMRLicense.xml");
                // Guards the redirection: if the platform ignored XDG_DATA_HOME, the file would
                // land in the real profile and the test would be meaningless.
                Assert.StartsWith(dataHome, path);
                File.WriteAllText(path, signed ? ForgedLicense() : LicenseXml);

                // Any exception type is accepted; the message alone tells the two refusals apart.
                Exception refused = Assert.ThrowsAny<Exception>(() => LicenseController.GetLicenseService());

                Assert.Contains(signed ? "signature verification failed" : "No Signature was found", refused.Message);
            }
            finally
            {
                // Restoring a null previous value clears the variable again, and the recursive
                // delete removes the license file with the folder.
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", previous);
                Directory.Delete(dataHome, true);
            }
        }
    }
}
