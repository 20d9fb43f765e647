/*
 * Holds a settable Boolean for drive-by, active read, optical and GenX, plus a license
 * communication flag. It also declares two async calls that take a license auth-token helper and a
 * server controller; ExpirationCheck returns a bool.
 */
using System.Threading.Tasks;
using System;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Interfaces
{
    public interface ILicenseCheck 
    {
        Boolean DriveByCheck { get; set; }

        Boolean ActiveReadCheck { get; set; }

        Boolean OpticalCheck { get; set; }

        Boolean GenXCheck { get; set; }

        Boolean LicenseCommunicationCheck { get; set; }


        Task SetLicenseStatus(Auth.IAuthTokenHelper m_AuthTokenHelperLicence, IServerCommunicationController m_ServerCommunicationController);

        Task<bool> ExpirationCheck(Auth.IAuthTokenHelper m_AuthTokenHelperLicence, IServerCommunicationController m_ServerCommunicationController);

    }
}
