/*
 * Contract for a request carrying a nullable received date and time.
 */
using System;

namespace Galrivan.Mobile.Common.Interfaces
{
    public interface ITwoWayRequest
    {
        DateTime? RequestReceivedDateTimeUTC { get; set; }
    }
}
