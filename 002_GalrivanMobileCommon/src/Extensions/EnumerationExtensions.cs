using System;
using System.Linq;

namespace Galrivan.Mobile.Common.Extensions
{
    using Enumerations;

    /// <summary>
    /// This Extension class is for Text - Enumerators conversions.
    /// </summary>
    public class EnumerationExtensions
    {
        /// <summary>
        /// Converts the FCS Request Mode Type string from the OpticalAuthenticationMessage into 
        /// the appropriate applicaiton based RequestModeType Enumerserator.
        /// </summary>
        public static RequestModeType ConvertFCSStringToRequestModeType(string requestModeTypeString)
        {
            // The match is exact and case-sensitive, so "openway", null or any other text maps to
            // RequestModeType.None.
            switch (requestModeTypeString)
            {
                case "OpenWay":
                    return RequestModeType.OpenWay;
                default:
                    return RequestModeType.None;
            }
        }
    }
}
