using System;
using System.Collections.ObjectModel;
using System.Linq;
using Galrivan.Mobile.Radio.Communication.SRead.Interfaces;
using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.Endpoints
{
    /// <summary>
    /// Represents the response object to communication command Total Previous/Current Demand Read Meter Data (CB2)
    /// </summary>
    public class TotalDemandEnergyReadMeterDataCentronBridgeResponse : TwoWayResponse, ICentronBridgeReadDemandDataResponse
    {
        #region Constructors

        /// <summary>
        /// Create a new instance of the <see cref="TotalDemandEnergyReadMeterDataCentronBridgeResponse"/> class.
        /// </summary>
        /// <param name="packet">The <see cref="SReadPacket"/> that contains the response.</param>
        internal TotalDemandEnergyReadMeterDataCentronBridgeResponse(SReadPacket packet)
            : base(packet)
        {
            // The cast gives null for a wrong packet type, and the next line then throws.
            Response = packet as TotalPreviousOrCurrentDemandEnergyCB2ReadMeterDataResponsePacket;
            // The records are copied into a list once; this one class covers both the previous and
            // the current demand reads, which SubCommand tells apart.
            DemandData = new ReadOnlyCollection<CB2TotalDemandDataRecord>(Response.TotalPreviousOrCurrentDemandDataRecords.ToList()); 
        }

        #endregion

        #region Private properties

        /// <summary>
        /// The <see cref="TotalPreviousOrCurrentDemandEnergyCB2ReadMeterDataResponsePacket"/> that contains the response.
        /// </summary>
        private TotalPreviousOrCurrentDemandEnergyCB2ReadMeterDataResponsePacket Response { get; set; }

        #endregion

        /// <summary>
        /// Sub Command
        /// </summary>
        public CB2ReadMeterDataSubCommand SubCommand
        {
            // Shows whether these records are previous or current demand.
            get { return Response.SubCommand; }
        }

        /// <summary>
        /// Endpoint compatibility
        /// </summary>
        public DeviceClass DeviceClass
        {
            get { return Response.DeviceClass; }
        }

        /// <summary>
        /// Number of demand resets
        /// </summary>
        public int DemandResetCount
        {
            get { return Response.NumberOfDemandResets; }
        }

        /// <summary>
        /// Previous Demand Reset date time
        /// </summary>
        public DateTime PrevDemandResetDateTime
        {
            // Converted from the endpoint's raw 32-bit time on every access, not stored.
            get { return T25ParsingMethods.UtcTimeFromEndpointTime32(Response.TimeOfPreviousDemandReset); }
        }

        /// <summary>
        /// Demand data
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
