/*
 * A message record for one user, with a header, a body, an ordering number and an optional
 * last-shown time, carrying no behaviour beyond its AzureTableEntityBase base.
 */
using Galrivan.Mobile.Common.Interfaces;
using System;
using Galrivan.Mobile.Common.Helpers;

namespace Galrivan.Mobile.Common.Data
{
    public class SystemMessage : AzureTableEntityBase
    {
        public string UserId { get; set; }
        public string Header { get; set; }
        public string Message { get; set; }
        public int SequenceNumber { get; set; }
        public DateTime? LastShownTimestamp { get; set; }

        public SystemMessage() : base() { }
    }
}
