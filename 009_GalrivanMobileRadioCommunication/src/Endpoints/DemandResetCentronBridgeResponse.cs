using System;
using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.Endpoints
{
    /// <summary>
    /// Allows access data from Basic Demand Reset packet responses.
    /// </summary>
    public class DemandResetCentronBridgeResponse : TwoWayResponse
    {
        #region Constructors

        /// <summary>
        /// Create a new instance of the <see cref="DemandResetCentronBridgeResponse"/> class.
        /// </summary>
        /// <param name="packet">The <see cref="SReadPacket"/> that contains the response.</param>
        internal DemandResetCentronBridgeResponse(SReadPacket packet)
            : base(packet)
        {
            // Null for another packet type; each getter would then throw.
            Response = packet as DemandResetResponsePacket;
        }

        #endregion

        #region Private properties

        /// <summary>
        /// The <see cref="DemandResetResponsePacket"/> that contains the response.
        /// </summary>
        private DemandResetResponsePacket Response { get; set; }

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
        /// Indicates whether the data in the packet is valid, can not be valid if there are no 2 channels,
        /// or the 24h channel retrieval indicated no updates have been made to the the meter recently, 
        /// or if there is a failure in the metrology module, that was preventing validity.
        /// </summary>
        public bool DataAreValid
        {
            get
            {
                // False when fewer than two channels exist, when there have been no recent meter
                // updates, or when the metrology module has failed, so check this before using the
                // values below.
                return Response.DataAreValid;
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
        /// The maximum Watts recorded during the demand meter run.
        /// </summary>
        public uint MaxWatts
        {
            get
            {
                // Taken as is from the packet, with no scaling applied.
                return Response.MaxWatts;
            }
        }

        /// <summary>
        /// The DateTime when the Max Watts occurred.
        /// </summary>
        public DateTime MaxWattsDateTime
        {
            get
            {
                return Response.MaxWattsDateTime;
            }
        }

        /// <summary>
        /// The cumulative Watts during all pages of the demand meter run
        /// </summary>
        public uint CumulativeWatts
        {
            get
            {
                return Response.CumulativeWatts;
            }
        }

        /// <summary>
        /// The continuous cumulative Watts during all pages of the demand meter run
        /// </summary>
        public uint ContinuousWatts
        {
            get
            {
                return Response.ContinuousWatts;
            }
        }

        /// <summary>
        /// The sequence number of the response.
        /// </summary>
        public override byte SequenceNumber
        {
            get { return Response.CommandSeqNum; }
        }
    }
}
