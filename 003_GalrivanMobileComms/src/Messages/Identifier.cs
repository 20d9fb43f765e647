using Newtonsoft.Json;

namespace Galrivan.Mobile.Comms.Messages
{
    public class Identifier
    {
        /// <summary>
        /// Contains the mobile app type.
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Contains the database id from the ConnectionProfile table.
        /// </summary>
        public string InstanceId { get; set; }

        /// <summary>
        /// Contains the session id established previously with the FCS Server.
        /// </summary>
        public string SessionId { get; set; }

        /// <summary>
        /// Version strings suitable for VersionCompare.
        /// </summary>
        public string FcsMobileVersion { get; set; }

        public string FcsServerVersion { get; set; }

        /// <summary>
        /// Integer protocol level, separate from the product version strings.
        /// </summary>
        public int ProtocolVersion { get; set; }
    }
}
