using System.Collections.ObjectModel;
using System.Linq;
using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.Endpoints
{
    /// <summary>
    /// Represents the response object to communication command Total Energy (CB2)
    /// </summary>
    public class TotalEnergyReadMeterDataCentronBridgeResponse : TwoWayResponse
    {
        #region Constructors

        /// <summary>
        /// Create a new instance of the <see cref="TotalEnergyReadMeterDataCentronBridgeResponse"/> class.
        /// </summary>
        /// <param name="packet">The <see cref="SReadPacket"/> that contains the response.</param>
        internal TotalEnergyReadMeterDataCentronBridgeResponse(SReadPacket packet)
            : base(packet)
        {
            // Null for another packet type, which makes the next line throw.
            Response = packet as TotalEnergyCB2ReadMeterDataResponsePacket;
            // The energy records are copied into a list once so the collection stays fixed.
            EnergyData = new ReadOnlyCollection<CB2TotalEnergyDataRecord>(Response.TotalEnergyDataRecords.ToList());
        }

        #endregion

        #region Private properties

        /// <summary>
        /// The <see cref="TotalEnergyCB2ReadMeterDataResponsePacket"/> that contains the response.
        /// </summary>
        private TotalEnergyCB2ReadMeterDataResponsePacket Response { get; set; }

        #endregion

        /// <summary>
        /// Sub Command
        /// </summary>
        public CB2ReadMeterDataSubCommand SubCommand
        {
            // Identifies which read meter data command produced this reply.
            get { return Response.SubCommand; }
        }

        /// <summary>
        /// Compatiable endpoint class for this response
        /// </summary>
        public DeviceClass DeviceClass
        {
            get { return Response.DeviceClass; }
        }

        /// <summary>
        /// Total Energy Data
        /// </summary>
        public ReadOnlyCollection<CB2TotalEnergyDataRecord> EnergyData { get; }


        /// <summary>
        /// The sequence number of the response.
        /// </summary>
        public override byte SequenceNumber
        {
            get { return Response.CommandSeqNum; }
        }


    }
}
