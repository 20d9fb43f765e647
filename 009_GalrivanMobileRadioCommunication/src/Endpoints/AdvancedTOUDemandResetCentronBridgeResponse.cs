using System;
using System.Collections.ObjectModel;
using System.Linq;
using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.Endpoints
{
    /// <summary>
    /// Advanced TOU Demand Reset (CB2) response
    /// </summary>
    public class AdvancedTOUDemandResetCentronBridgeResponse : TwoWayResponse
    {
        #region Constructors

        /// <summary>
        /// Create a new instance of the <see cref="AdvancedTOUDemandResetCentronBridgeResponse"/> class.
        /// </summary>
        /// <param name="packet">The <see cref="SReadPacket"/> that contains the response.</param>
        internal AdvancedTOUDemandResetCentronBridgeResponse(SReadPacket packet)
            : base(packet)
        {
            // Null for another packet type, which makes the next line throw.
            Response = packet as AdvancedTOUDemandResetResponsePacket;
            // Time-of-use records are copied into a list once so the collection stays fixed.
            DemandData = new ReadOnlyCollection<CB2TimeOfUseDemandDataRecord>(Response.TOUDemandData.ToList());
        }

        #endregion

        #region Private properties

        /// <summary>
        /// The <see cref="AdvancedTOUDemandResetResponsePacket"/> that contains the response.
        /// </summary>
        private AdvancedTOUDemandResetResponsePacket Response { get; set; }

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
            get
            {
                return Response.EndpointDeviceClass;
            }
        }

        /// <summary>
        /// Indicates whether the data in the packet is valid
        /// </summary>
        public bool DataAreValid
        {
            get
            {
                // Check this before trusting the time-of-use records.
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
                // The time of the reset before the current one.
                return Response.PrevDemandResetDateTime;
            }
        }

        /// <summary>
        /// Demand Data
        /// </summary>
        public ReadOnlyCollection<CB2TimeOfUseDemandDataRecord> DemandData { get; }

        /// <summary>
        /// The sequence number of the response.
        /// </summary>
        public override byte SequenceNumber
        {
            get { return Response.CommandSeqNum; }
        }


    }
}
