using System;
using System.Threading.Tasks;
using Galrivan.Mobile.Comms.Messages;
using Galrivan.Mobile.Field.Common.Core.Logging;
using Galrivan.Mobile.Field.Common.CoreApplication.Auth;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    /// <summary>
    /// The licensed features of this device, from the licence the server gave it (stored by the
    /// auth token helper): walk-by is the base licence, drive-by adds drive-by reading, drive-by
    /// plus adds active (two-way) reads, optical gives the optical probe. No licence gives no
    /// feature.
    /// </summary>
    public class LicenseCheck : ILicenseCheck
    {
        public Boolean DriveByCheck { get; set; }

        public Boolean ActiveReadCheck { get; set; }

        public Boolean OpticalCheck { get; set; }

        public Boolean GenXCheck { get; set; }

        public Boolean LicenseCommunicationCheck { get; set; }

        /// <summary>
        /// Asks the server for the licence information, then sets the flags from the stored licence.
        /// </summary>
        public async Task SetLicenseStatus(IAuthTokenHelper m_AuthTokenHelperLicence, IServerCommunicationController m_ServerCommunicationController)
        {
            LicenseCommunicationCheck = await m_ServerCommunicationController.InitializeLicenseInformation();

            LicenseType license;
            bool licensed = Enum.TryParse(m_AuthTokenHelperLicence.GetLicense(), out license);
            DriveByCheck = licensed && (license == LicenseType.DriveBy || license == LicenseType.DriveByPlus);
            ActiveReadCheck = licensed && license == LicenseType.DriveByPlus;
            OpticalCheck = licensed && license == LicenseType.Optical;
            Logger.Default?.Info(string.Format("License: {0}, from server: {1}", licensed ? license.ToString() : "none", LicenseCommunicationCheck));
        }

        /// <summary>
        /// True while the stored licence is still available; otherwise the licence information is
        /// asked for again from the server, the flags follow what it gives, and it is checked once
        /// more.
        /// </summary>
        public async Task<bool> ExpirationCheck(IAuthTokenHelper m_AuthTokenHelperLicence, IServerCommunicationController m_ServerCommunicationController)
        {
            if (m_AuthTokenHelperLicence.CheckAndSetLicenceAvailability())
            {
                return true;
            }
            await SetLicenseStatus(m_AuthTokenHelperLicence, m_ServerCommunicationController);
            return LicenseCommunicationCheck && m_AuthTokenHelperLicence.CheckAndSetLicenceAvailability();
        }
    }
}
