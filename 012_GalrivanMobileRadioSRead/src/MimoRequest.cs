using System;
using System.Collections.Generic;
using System.Linq;

namespace Galrivan.Mobile.Radio.SRead
{
    public class MimoRequest : TwoWayCmdListRec
    {
        /// <summary>
        /// 0's for minutes, seconds and milliseconds
        /// </summary>
        public DateTime? RequestedDateTimeUTC { get; internal set; }

        /// <summary>
        /// Create a new mimo request for a two way command session
        /// </summary>
        /// <param name="endpointId">endpoint id</param>
        /// <param name="endpointType">endpoint type</param>
        /// <param name="seqNum">0 for a command that does not repeat, 1 or more for multiple commands, where they occur in sequential manner; e.g. 1,2,3, with no sequence number duplications or missing numbers</param>
        /// <param name="requestedDateTimeUTC">optional datetime for which the read</param>
        /// <param name="setTimeInEndpoint">True to use that Wall Clock time on Interrogator device to set Real-time clock in Endpoint, otherwise False</param>
        /// <param name="tag">Optionally any reference object; e.g. a Database ID, that is meaningful to the application</param>
        public MimoRequest(uint endpointId, EndpointType endpointType, byte seqNum, DateTime? requestedDateTimeUTC, bool setTimeInEndpoint, object tag = null)
            : base(endpointId, endpointType, seqNum, tag)
        {
            RequestedDateTimeUTC = requestedDateTimeUTC;

            // Cannot request MIMO from a future hour
            if (RequestedDateTimeUTC != null)
            {
                // HasValue is always true inside this branch, so the UtcNow fallback is never
                // taken.
                DateTime dt = RequestedDateTimeUTC.HasValue ? RequestedDateTimeUTC.GetValueOrDefault() : DateTime.UtcNow;

                if (dt.Minute != 0 || dt.Second != 0 || dt.Millisecond != 0)
                    throw new ArgumentException(String.Format("requested MIMO time not at top of hour (ID: {0})", endpointId));

                // A time later than now is rejected. The current top of the hour is allowed once
                // it has passed.
                if (DateTime.UtcNow.CompareTo(dt) < 0)
                    throw new ArgumentException(String.Format("requested MIMO time cannot be in future (ID: {0})", endpointId));
            }
            else
            {
                // With no requested time, setting the endpoint clock is refused.
                if (setTimeInEndpoint)
                    throw new ArgumentException(String.Format("Cannot set time in endpoint unless MIMO time is specified (ID: {0})", endpointId));
            }

            CmdType = TwoWayCommandType.MIMO;
            SetTimeInErt = setTimeInEndpoint;
        }
    }
}
