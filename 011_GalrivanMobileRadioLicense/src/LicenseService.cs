using System;
using System.IO;
using System.Xml;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using Xamarin.Essentials;
using Xamarin.Forms;
using Galrivan.Mobile.Radio.SRead;
using Galrivan.Mobile.Pnapi;

/*
*************************************************************************************
Sample License XML.
<License>
	<TestString>IMR Mobile XML license is all set for testing.</TestString>
	<ExpirationDate>01/01/2014</ExpirationDate>
	<AndroidAppPackage>com.companyname.galrivan.imrmobile</AndroidAppPackage>
	<iOSAppPackage>com.companyname.galrivan.imrmobile</iOSAppPackage>
	<UWPAppPackage>com.companyname.galrivan.imrmobile</UWPAppPackage>
	<GalrivanApp></GalrivanApp>
	<Endpoints>
      <Endpoint Type="TRACE" Check="True" Program="True" Read="True"/>
      <Endpoint Type="SOLO" Check="True" Program="True" Read="True"/>
      <Endpoint Type="MACE" Check="False" Program="False" Read="False"/>
      <Endpoint Type="RECORDER" Check="False" Program="True" Read="False"/>
  </Endpoints>
</License> 
*************************************************************************************
*/

namespace Galrivan.Mobile.Radio.License
{
	public class LicenseService : ILicenseService
	{
		private XmlDocument VerifiedDocument { get; }

		#region Public constructors
		public LicenseService(XmlDocument signedDoc = null)
		{
			// A fresh instance has no document yet, so this guard never returns early in the
			// constructor.
			if (VerifiedDocument != null) { return; }
            if (signedDoc == null)
            {
				string SignedFile = String.Empty;
				SignedFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SignedIMRLicense.xml");
				signedDoc = new XmlDocument();
				// A null resolver stops the loader from fetching external DTDs or entities
				// referenced by the license file.
				signedDoc.XmlResolver = null;
				signedDoc.Load(SignedFile);
			}

			// The signature must be checked before any element is read, because every later
			// decision rests on the document content.
			if (!VerifyXml(signedDoc)) 
			{
				throw new Exception("License signature verification failed for IMR license.");
			}
			// Reads run against a copy without the Signature element, so only the signed content
			// is consulted.
			VerifiedDocument = WithoutSignature(signedDoc);
            if (!VerifyAppPackage(VerifiedDocument))
            {
				throw new Exception("Invalid app package in IMR license.");
			}
			// Expiry is checked only at construction; a service kept alive past the expiration
			// date keeps allowing commands.
			if (!VerifyExpirationDate(VerifiedDocument))
			{
				throw new Exception("Invalid expiration date in IMR license.");
			}
		}
        #endregion Public constructors

        #region Method: ValidateCommand
        /// <summary>
        ///  Check if user has license to use this command
		/// Throws an exception if they don't
        /// </summary>        
        /// <param name="commandName">Command to check (ex: CheckCommand, ProgramCommand)</param>
        /// <param name="endpointType">Type of endpoint to check (ex: TYPE_CENTRON, TYPE_MERCURY)</param>
        public void ValidateCommand(string commandName, EndpointType endpointType)
        {
			// IMR App has entire license
			if (VerifyGalrivanApp(VerifiedDocument)) { return; }

			// GetElementsByTagName searches the whole document, so an Endpoint element anywhere
			// counts, not only one under Endpoints.
			XmlNodeList EndpointNodeList = VerifiedDocument.GetElementsByTagName("Endpoint");
			if (EndpointNodeList.Count <= 0)
			{
				throw new Exception("Invalid IMR license file. File must contain proper commands.");
			}

			foreach (XmlNode node in EndpointNodeList)
		    {
				// A missing Type, Check or Program attribute makes GetNamedItem return null, and
				// reading Value then throws NullReferenceException.
				string type = node.Attributes.GetNamedItem("Type").Value;
				string check = node.Attributes.GetNamedItem("Check").Value;
				string program = node.Attributes.GetNamedItem("Program").Value;

                // This is a substring match on the enum name, so Type "SOLO" also grants any
                // endpoint type whose name contains "SOLO". An empty Type matches every endpoint.
                if (endpointType.ToString().Contains(type))
					if ((commandName == "CheckCommand" && check == "True") || (commandName == "ProgramCommand" && program == "True"))
					{
						return;
					}
            }
			throw new Exception("Invalid IMR license file. Permission must be set for this command and endpoint type.");
        }

		/// <summary>
		///  Check if user has license to use this read command
		/// Throws an exception if they don't
		/// </summary>        
		/// <param name="endpointType">Type of endpoint to check (ex: TYPE_CENTRON, TYPE_MERCURY)</param>
		public void ValidateReadCommand(string endpointType)
        {
			// IMR App has entire license
			if (VerifyGalrivanApp(VerifiedDocument)) { return; }

			XmlNodeList EndpointNodeList = VerifiedDocument.GetElementsByTagName("Endpoint");
			if (EndpointNodeList.Count <= 0)
			{
				throw new Exception("Invalid IMR license file. File must contain proper commands.");
			}

			foreach (XmlNode node in EndpointNodeList)
			{
				string type = node.Attributes.GetNamedItem("Type").Value;
				string read = node.Attributes.GetNamedItem("Read").Value;
				// Substring and case-sensitive match, as in ValidateCommand; the Read attribute is
				// required on every Endpoint visited before a match.
				if (endpointType.Contains(type) && (read == "True"))
				{
					return;
				}
			}
			throw new Exception("Invalid IMR license file. Permission must be set for this command and endpoint type.");
		}
		/// <summary>
		///  Check if user has license to use this promptless read command
		/// Throws an exception if they don't
		/// </summary>        
		public void ValidateReadAnyCommand()
		{
			// IMR App has entire license
			if (VerifyGalrivanApp(VerifiedDocument)) { return; }

			XmlNodeList EndpointNodeList = VerifiedDocument.GetElementsByTagName("Endpoint");
			if (EndpointNodeList.Count <= 0)
			{
				throw new Exception("Invalid IMR license file. File must contain proper commands.");
			}

			foreach (XmlNode node in EndpointNodeList)
			{
				string read = node.Attributes.GetNamedItem("Read").Value;
				// Any single endpoint with Read="True" allows reads regardless of endpoint type.
				if (read == "True")
				{
					return;
				}
			}
			throw new Exception("Invalid IMR license file. Permission must be set for this command and endpoint type.");
		}
		#endregion

		#region Method: ValidateSingleTransactionCommand
		/// <summary>
        ///  Check if user has license to use this single transaction command
        /// </summary>
        /// <param name="TransactionParams"></param>        
        /// <param name="endpointType">Type of endpoint to check (ex: TYPE_CENTRON_T220, TYPE_MERCURY)</param>
        public void ValidateSingleTransactionCommand(PNAPI_TRANSOPT TransactionParams, EndpointType endpointType)
        {
			// IMR App has entire license
			if (VerifyGalrivanApp(VerifiedDocument)) { return; }

			XmlNodeList EndpointNodeList = VerifiedDocument.GetElementsByTagName("Endpoint");
			if (EndpointNodeList.Count <= 0)
			{
				throw new Exception("Invalid IMR license file. File must contain proper commands.");
			}

			foreach (XmlNode node in EndpointNodeList)
			{
				string type = node.Attributes.GetNamedItem("Type").Value;

				// TRANSITION is optional, unlike the other attributes, so endpoints without it are
				// skipped rather than throwing.
				XmlNode attribute = node.Attributes.GetNamedItem("TRANSITION");
				if (attribute != null)
				{
					if (endpointType.ToString().Contains(type))
					{
						string transition = attribute.Value;
						if (transition == "True")
                        {
							// Only these three enforced transitions can be granted; every other
							// option falls through to the throw.
							switch (TransactionParams)
							{
								case PNAPI_TRANSOPT.PNAPI_ENFORCED_TRANSITION_DEMAND_RESET:
								case PNAPI_TRANSOPT.PNAPI_ENFORCED_TRANSITION_CLEAR_SERVICE_ALARMS:
								case PNAPI_TRANSOPT.PNAPI_ENFORCED_TRANSITION_REPROGRAM:
									{
										return;
									}
								default:
									break;
							}
						}
					}
				}
			}
			throw new Exception("Invalid IMR license file. Permission must be set for this command and endpoint type.");
		}
		#endregion

		#region Private: VerifyExpirationDate
		/// <summary>
		/// Determine whether the license has expired
		/// </summary>
		private bool VerifyExpirationDate(XmlDocument xmlDoc)
		{
			XmlNodeList nodeList = xmlDoc.GetElementsByTagName("ExpirationDate");
			if (nodeList.Count <= 0)
			{
				throw new Exception("Invalid expiration date in IMR license.");
			}
			// DateTime.Parse uses the device's current culture, so "01/02/2014" reads as January 2
			// under en-US and February 1 under en-GB. Malformed text throws FormatException.
			DateTime licenseDate = DateTime.Parse(nodeList[0].InnerXml);
			DateTime currentDate = DateTime.Now;
			// The parsed date has midnight as its time, so a license dated 01/01/2014 stops
			// working at the start of that day, not the end.
			if (licenseDate < currentDate)
			{
				return false;
			}
			return true;
		}
		#endregion

		#region Private: VerifyAppPackage
		/// <summary>
		/// Determine whether the app package matches
		/// </summary>
		private bool VerifyAppPackage(XmlDocument xmlDoc)
        {
			// Unknown is the platform value when no device is present, so the package check is
			// skipped entirely.
			if (DeviceInfo.Platform == DevicePlatform.Unknown) { return true; }			// For unit tests

			XmlNodeList nodeList;
			string packageName = AppInfo.PackageName;
			switch (Device.RuntimePlatform)
			{
				case Device.Android:
					nodeList = xmlDoc.GetElementsByTagName("AndroidAppPackage");
					break;
				case Device.iOS:
					nodeList = xmlDoc.GetElementsByTagName("iOSAppPackage");
					break;
				case Device.UWP:
					nodeList = xmlDoc.GetElementsByTagName("UWPAppPackage");
					break;
				default:
					throw new Exception("Invalid app package in IMR license.");
			}
			if ((nodeList == null) || (nodeList.Count <= 0))
			{
				throw new Exception("Invalid app package in IMR license.");
			}
			// An exact, case-sensitive match; InnerXml keeps surrounding whitespace, so a padded
			// value fails.
			if (nodeList[0].InnerXml == packageName)
			{
				return true;
			}
			return false;
		}
		#endregion

		#region Private: VerifyGalrivanApp
		/// <summary>
		/// Determine whether this is an IMR app. This allows us to allow everything for the IMR app.
		/// </summary>
		private bool VerifyGalrivanApp(XmlDocument xmlDoc)
        {
			// Only the presence of the element matters; an empty <GalrivanApp></GalrivanApp>, as in
			// the sample, still grants full access.
			XmlNodeList getElementByTagName = xmlDoc.GetElementsByTagName("GalrivanApp");
			if (getElementByTagName.Count <= 0)
			{
				return false;
			}
			else
			{
				return true;
			}
		}
        #endregion

        #region Private: VerifyXml
        /// <summary>
        /// Verify the xml signature
        /// </summary>
        private bool VerifyXml(XmlDocument xmlDoc)
        {
			// Only the public key imported below is used. Verification can only succeed for
			// documents signed with the matching private key.
			RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(3096);
			FromXmlString(rsa, _publicKey);

			// Check arguments.
			if (xmlDoc == null)
				throw new ArgumentException("xmlDoc");

			// Create a new SignedXml object and pass it
			// the XML document class.
			SignedXml signedXml = new SignedXml(xmlDoc);

			// Find the "Signature" node and create a new
			// XmlNodeList object.
			XmlNodeList nodeList = xmlDoc.GetElementsByTagName("Signature");

			// Throw an exception if no signature was found.
			if (nodeList.Count <= 0)
			{
				throw new CryptographicException("Verification failed: No Signature was found in the IMR license.");
			}
			// Throw an exception if more than one signature was found.
			if (nodeList.Count >= 2)
			{
				throw new CryptographicException("Verification failed: More that one signature was found for the IMR license.");
			}

			// Load the first <signature> node.  
			signedXml.LoadXml((XmlElement)nodeList[0]);

			// The signature must cover the whole document.
			if (signedXml.SignedInfo.References.Count != 1 ||
				!string.Equals(((Reference)signedXml.SignedInfo.References[0]).Uri, string.Empty, StringComparison.Ordinal))
			{
				return false;
			}

			// Check the signature and return the result.
			return signedXml.CheckSignature(rsa);
		}

		/// <summary>
		/// Returns a copy of the document without its signature element, so that only signed content is read
		/// </summary>
		private static XmlDocument WithoutSignature(XmlDocument xmlDoc)
		{
			XmlDocument copy = (XmlDocument)xmlDoc.CloneNode(true);
			XmlNodeList nodeList = copy.GetElementsByTagName("Signature");
			// The list is live and shrinks as nodes are removed, so iterating backwards keeps each
			// index valid.
			for (int i = nodeList.Count - 1; i >= 0; i--)
			{
				XmlNode node = nodeList[i];
				node.ParentNode?.RemoveChild(node);
			}
			return copy;
		}
        #endregion

        #region Private: FromXmlString
        /// <summary>
        /// Transfer a public key from an XML string so that it can be used to verify
        /// Xml signatures
        /// </summary>
        /// <param name="rsa">RSA instance</param>
        /// <param name="xmlString">Xml public key</param>
        private void FromXmlString(RSACryptoServiceProvider rsa, string xmlString)
		{

			RSAParameters rsaParams = new RSAParameters();
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.LoadXml( xmlString);

			// Only RSAKeyValue is accepted; unknown child elements are ignored, and a missing
			// Modulus or Exponent makes ImportParameters throw.
			if ((xmlDoc.DocumentElement.Name.Equals("RSAKeyValue")))
			{
				foreach (XmlNode node in xmlDoc.DocumentElement.ChildNodes)
				{
					switch (node.Name)
					{
						case ("Modulus"): rsaParams.Modulus = (Convert.FromBase64String(node.InnerText)); break;
						case ("Exponent"): rsaParams.Exponent = (Convert.FromBase64String(node.InnerText)); break;
						case ("P"): rsaParams.P = (Convert.FromBase64String(node.InnerText)); break;
						case ("Q"): rsaParams.Q = (Convert.FromBase64String(node.InnerText)); break;
						case ("DP"): rsaParams.DP = (Convert.FromBase64String(node.InnerText)); break;
						case ("DQ"): rsaParams.DQ = (Convert.FromBase64String(node.InnerText)); break;
						case ("InverseQ"): rsaParams.InverseQ = (Convert.FromBase64String(node.InnerText)); break;
						// Any private parts present are imported too; the embedded key holds only
						// Modulus and Exponent, so verification only.
						case ("D"): rsaParams.D = (Convert.FromBase64String(node.InnerText)); break;
						default: { break; }
					}
				}
			}
			else
			{
				throw new Exception("Invalid XML RSA key for IMR license.");
			}

			rsa.ImportParameters(rsaParams);
		}
        #endregion

        // Put the public key here:
		private readonly string _publicKey = "<RSAKeyValue><Modulus>ubHLfLpjpT00DETdCa47ku39dOgpNP2++dKIQWLoQHcl0EQ8hh+LcN6c/UF6x9BS8xCcrkh10HqhPYiuMahCzbD1tzj+Ki6BuWGIsNsG8XsqCMrj0GEcVvCXZ6MNa/CYD4WRZzQUI7dFP+Uqxl8V225s9qEA3FCFA4n2rgvd6wg8VjodMNWHmgjmDWqpskCx85/gu4VWcc2qVoUebYzGT4YUU1U/qfObgeQQHUTiPqTQeBzBTGBmwZspAkpBXtFNxXSeuKpm/AjJGVj7tnvqCX9B5ZN1G5UwHdqv2EmHijnVGOD7ou6TBXgI8/pp/4lCEG/Oyfg0c3YXHoWfIWiLnHw+CgN7pvZU6qgl3ZDkGUirjxfdWLvM5mvekDjAidHbQ0wgWZMOhOx1g01GZEtNRfKa3pjOdPEGU5wnnGtyEH9GVAHc8avjVQ1YF5pnFtGx+t/uU95eRTwBtK8iB67KY2jPWietVmYK7zV/u1dg6tA58wojtJ+UokfNAiOj7mA5UvEt</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
	}
}
