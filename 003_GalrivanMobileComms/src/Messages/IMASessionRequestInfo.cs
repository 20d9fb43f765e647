using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.DataStructures;
using Galrivan.Mobile.Common.Enumerations;
using System.Collections.Generic;
using System;

namespace Galrivan.Mobile.Comms.Messages
{
    /// <summary>
    /// Session request sent by the IMA mobile app; it serializes as the untyped info inside
    /// SessionRequest.
    /// </summary>
    public class IMASessionRequestInfo : SessionRequestInfo
    {
        /// <summary>
        /// Needed so JSON deserialization can build the object.
        /// </summary>
        public IMASessionRequestInfo() { }

        public IMASessionRequestInfo(IMASessionType type, string deviceId, string userId)
        {
            // Only deviceId is required; userId may be null or empty.
            if (String.IsNullOrEmpty(deviceId))
                throw new ArgumentNullException("deviceId");

            this.Type = type;
            this.DeviceId = deviceId;
            this.UserId = userId;
        }

        /// <summary>
        /// Runs the three-argument constructor first, so the deviceId check still applies.
        /// </summary>
        public IMASessionRequestInfo(IMASessionType type, string deviceId, string userId, string deviceOS) : this(type, deviceId, userId)
        {
            this.DeviceOS = deviceOS;
        }

        /// <summary>
        /// The type of the session
        /// </summary>
        public IMASessionType Type { get; set; }

        /// <summary>
        /// The device id
        /// </summary>
        public string DeviceId { get; set; }

        /// <summary>
        /// The id of the device's operating system
        /// </summary>
        public string DeviceOS { get; set; }

        /// <summary>
        /// The user id
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// The route info that should retired
        /// </summary>
        public List<RouteBaseInfo> ManualRetireRouteInfo { get; set; }

        /// <summary>
        /// The route info that should be loaded
        /// </summary>
        public List<CommSessionInfo> ManualLoadRoutesInfo { get; set; }

        /// <summary>
        /// File names that are zipped and ready to be uploaded.
        /// </summary>
        public List<string> FilesReadyToUpload { get; set; }

        /// <summary>
        /// New device public key to be set on the server.
        /// </summary>
        public string DevicePublicKey { get; set; }

        /// <summary>
        /// DevicePublicKeyType
        /// </summary>
        public PublicKeyType DevicePublicKeyType { get; set; }

        /// <summary>
        /// Mobile log files to append to the server log directory.
        /// </summary>
        public List<string> LogFilesToUpload { get; set; }

        /// <summary>
        /// Linear Path Device file to be processed by the server.
        /// </summary>
        public string LpdFileToUpload { get; set; }

        /// <summary>
        /// Mobile DC Data Revision info.  Passed from the mobile to server so the server can determine 
        /// what (if any) DC Table rows need to be sent to the mobile to bring the mobile to a 
        /// data base state consistent with the server.  
        /// </summary>
        public List<DCDataRevInfo> MobileDCDataRevisionInfo { get; set; }

        /// <summary>
        /// Not set by any constructor here, so the sender must fill it in.
        /// </summary>
        public string ProgramVersion { get; set; }
    }
}
