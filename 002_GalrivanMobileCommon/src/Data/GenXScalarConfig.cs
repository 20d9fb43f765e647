using System;
using Galrivan.Mobile.Common.Interfaces;

namespace Galrivan.Mobile.Common.Data
{
    /// <summary>
    /// Scale and unit for one captured register. It implements IRouteTable and not
    /// IRouteTableExtended, so it has no advanced AMR session id.
    /// </summary>
    public class GenXScalarConfig : AzureTableEntityBase, IRouteTable
    {
        #region GenXScalarConfig Properties
        [SQLite.Indexed]
        public string RouteId
        {
            get;
            set;
        }

        [SQLite.Indexed]
        public string MeterSessionId
        {
            get;
            set;
        }

        /// <summary>
        /// Names the register that Scalar and Unit apply to; with MeterSessionId it picks out which
        /// config row goes with a reading.
        /// </summary>
        public string CaptureObject
        {
            get;
            set;
        }

        /// <summary>
        /// Get/set the scalar for the register in the endpoint
        /// </summary>
        public Int16 Scalar
        {
            get;
            set;
        }//Scalar

        /// <summary>
        /// Get/set the unit of measurement
        /// </summary>
        public byte Unit
        {
            get;
            set;
        }//Unit
        #endregion//GenXScalarConfig Properties
    }//end GenXScalarConfig
}//end Galrivan.Mobile.Common.Data
