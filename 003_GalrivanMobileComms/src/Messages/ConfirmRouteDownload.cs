/*
 * An ack/nak Status reply that also lists route entries held on the mobile.
 */
using Galrivan.Mobile.Common.DataStructures;
using System.Collections.Generic;

namespace Galrivan.Mobile.Comms.Messages
{
    public class ConfirmRouteDownload : GenericAckNak
    {
        public List<RouteBaseInfo> RoutesOnMobile { get; set; }
    }
}
