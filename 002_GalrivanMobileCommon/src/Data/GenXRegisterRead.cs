using System;
using Galrivan.Mobile.Common.Interfaces;

namespace Galrivan.Mobile.Common.Data
{
    /// <summary>
    /// GenX54 Register Read
    /// </summary>
    public class GenXRegisterRead : AzureTableEntityBase, IRouteTableExtended
    {
        #region GenXRegisterRead Properties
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

        [SQLite.Indexed]
        public string MeterSessionAdvAMRId
        {
            get;
            set;
        }

        /// <summary>
        /// The time recorded of the register read
        /// </summary>
        public DateTime ReadDateTime
        {
            get;
            set;
        }//ReadDateTime

        /// <summary>
        /// String that describes the register read
        /// </summary>
        public string ReadDefinition
        {
            get;
            set;
        }//ReadDefinition

        /// <summary>
        /// The GenX54 register read in Hex
        /// </summary>
        public uint? Reading
        { 
            get; 
            set; 
        }//Reading

        /// <summary>
        /// The interval read event time
        /// </summary>
        public DateTime? ReadEventDateTime
        { 
            get; 
            set; 
        }//ReadEventDateTime

        #endregion//GenXRegisterRead Properties
    }//GenXRegisterRead
}//namespace Galrivan.Mobile.Common.Data
