using System;
using Galrivan.Mobile.Common.Enumerations;

namespace Galrivan.Mobile.Common.Helpers
{
    /// <summary>
    /// GenXHelper
    /// </summary>
    public static class GenXHelper
    {
        /// <summary>
        /// Determines if the supplied device is of a GenX class.  Includes devices that should
        /// not be distinguished by Read Type, endpoint Device Class, or device model.
        /// </summary>
        /// <param name="aamrReq">Advanced AMR request type.</param>
        /// <returns>True if the request is for a GenX device, False otherwise.</returns>
        public static bool IsGenXRequest(AdvancedAMRRequestTypes aamrReq)
        {
            // Membership is a fixed list of eight GenX request types; any request type not named
            // here, including ones added to the enumeration later, is reported as not GenX.
            if (((AdvancedAMRRequestTypes.GenXDemandReadReset == aamrReq) ||
                 (AdvancedAMRRequestTypes.GenXLoadProfile == aamrReq) ||
                 (AdvancedAMRRequestTypes.GenXLP2Reading == aamrReq) ||
                 (AdvancedAMRRequestTypes.GenXLP3Reading == aamrReq) ||
                 (AdvancedAMRRequestTypes.GenXSelfRead == aamrReq) ||
                 (AdvancedAMRRequestTypes.GenXTimeSync == aamrReq) ||
                 (AdvancedAMRRequestTypes.GenXKVARH == aamrReq) ||
                 (AdvancedAMRRequestTypes.GenXEventReading == aamrReq)))
            {
                return true;
            }
            // Reached for every value not listed above, so callers can treat false as "handle by
            // read type, device class or model instead".
            return false;
        }

    }  // end class GenXHelper

}  // namespace Galrivan.Mobile.Common.Helpers
