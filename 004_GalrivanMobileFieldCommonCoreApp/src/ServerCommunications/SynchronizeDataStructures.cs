/*
 * Plain data classes for two exchanges with a server: a synchronize request and response, and a
 * log file upload request and response. They hold values through settable properties and do no
 * checking. The only computed value is the response's Duration, which is derived from its two
 * timestamps.
 */
using System;
using System.Collections.Generic;
using Galrivan.Mobile.Common.DataStructures;

namespace Galrivan.Mobile.Field.Common.CoreApplication.ServerCommunications
{
    public class SynchronizeRequest
    {
        public string DeviceId { get; set; }

        public bool DeleteRoutes { get; set; }

        public int ManualSessionType { get; set; }

        public List<RouteBaseInfo> UnprocessedRoutesInfo { get; set; }

        public List<CommSessionInfo> ManualLoadRoutesInfo { get; set; }
    }

    public class SynchronizeResponse
    {
        public DateTimeOffset StartTime { get; set; }

        public DateTimeOffset EndTime { get; set; }

        /// <summary>
        /// Duration is computed on each read as EndTime minus StartTime, so it follows later
        /// changes to either one. For example, a start of 10:00:00 and an end of 10:00:45 give 45
        /// seconds. An end earlier than the start gives a negative span, and two unset timestamps
        /// give zero. DateTimeOffset subtraction compares UTC instants, so differing offsets still
        /// yield the real elapsed time.
        /// </summary>
        public TimeSpan Duration
        {
            get
            {
                return EndTime - StartTime;
            }
        }

        public bool IsOk { get; set; }

        public List<string> RoutesLoaded { get; set; }

        public int ResponseStatusCode { get; set; }

        public int PullFCSMessageID { get; set; }

        public List<string> PullFCSMessageInfo { get; set; }

        public int PushFCSMessageID { get; set; }

        public List<string> PushFCSMessageInfo { get; set; }

        public string ErrorMessage { get; set; }
    }

    public class UploadLogFileRequest
    {
        /// <summary>
        /// The device identifier is passed as given, with no format check here.
        /// </summary>
        public string DeviceId { get; set; }

        /// <summary>
        /// Name of the file to be uploaded
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Content of the file to be uploaded
        /// </summary>
        public byte[] Data { get; set; }
    }

    public class UploadLogFileResponse
    {
        /// <summary>
        /// If successful or not
        /// </summary>
        public bool Success { get; set; }
    }
}
