/*
 * Reports a license stage (Start, Progress or Finish) and a Done count.
 */
using System;

namespace Galrivan.Mobile.Comms
{
    public class LicenseStatus
    {
        public enum StatusType
        {
            Start, Progress, Finish
        };

        public StatusType Type { get; set; }

        public long Done { get; set; }
    }
}
