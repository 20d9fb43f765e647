using System;
using System.Collections.ObjectModel;
using System.Linq;
using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.Endpoints
{
    /// <summary>
    /// Advanced Total Demand Reset (CB2) response
    /// </summary>
    public class AdvancedTotalDemandResetCentronBridgeResponse : TwoWayResponse
    {
        #region Constructors

        /// <summary>
        /// Create a new instance of the <see cref="AdvancedTotalDemandResetCentronBridgeResponse"/> class.
        /// </summary>
        /// <param name="packet">The <see cref="SReadPacket"/> that contains the response.</param>
        internal AdvancedTotalDemandResetCentronBridgeResponse(SReadPacket packet)
            : base(packet)
        {
            // The cast returns null for a wrong packet type, and the next line then throws.
            Response = packet as AdvancedTotalDemandResetResponsePacket;
            // The records are copied into a list once here, so DemandData does not change if the
            // packet's sequence is enumerated again.
            DemandData = new ReadOnlyCollection<CB2TotalDemandDataRecord>(Response.TotalDemandData.ToList());
        }

        #endregion

        #region Private properties

        /// <summary>
        /// The <see cref="AdvancedTotalDemandResetResponsePacket"/> that contains the response.
        /// </summary>
        private AdvancedTotalDemandResetResponsePacket Response { get; set; }

        #endregion

        /// <summary>
        /// The code that indicates whether the demand reset passed, failed or another constant reason why the demand reset failed.
        /// </summary>
        public PassFailErrorCode PassFailCode
        {
            get
            {
                return Response.PassFailCode;
            }
        }

        /// <summary>
        /// The tracking ID used to convery the session-identifying information.
        /// </summary>
        public uint TrackingID
        {
            get
            {
                return Response.TrackingID;
            }
        }

        /// <summary>
        /// Endpoint compatibility
        /// </summary>
        public DeviceClass DeviceClass
        {
            get{  return Response.EndpointDeviceClass;  }
        }

        /// <summary>
        /// Indicates whether the data in the packet is valid
        /// </summary>
        public bool DataAreValid
        { 
            get
            {  
                // Check this before trusting the demand records and reset times.
                return Response.DataAreValid;  
            }
        }

        /// <summary>
        /// Get the number of demand resets that occurred
        /// </summary>
        public int DemandResetCount
        {
            get
            {
                // Taken as is from the packet.
                return Response.NumDemandResets;
            }
        }

        /// <summary>
        /// The DateTime of demand reset
        /// </summary>
        public DateTime DemandResetDateTime
        {
            get
            {
                return Response.DemandResetDateTime;
            }
        }

        /// <summary>
        /// The DateTime of demand reset
        /// </summary>
        public DateTime PrevDemandResetDateTime
        {
            get
            {
                // The time of the reset before the current one, shown next to DemandResetDateTime.
                return Response.PrevDemandResetDateTime;
            }
        }

        /// <summary>
        /// Demand Data
        /// </summary>
        public ReadOnlyCollection<CB2TotalDemandDataRecord> DemandData { get; }

        /// <summary>
        /// The sequence number of the response.
        /// </summary>
        public override byte SequenceNumber
        {
            get { return Response.CommandSeqNum; }
        }


    }
}
