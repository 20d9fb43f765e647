/*
 * Wraps a time-of-use energy Centron Bridge read-meter-data packet. It exposes the sub-command,
 * the device class and a read-only copy of the energy records.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.Endpoints
{
    public class TimeOfUseEnergyReadMeterDataCentronBridgeResponse : TwoWayResponse
    {
        internal TimeOfUseEnergyReadMeterDataCentronBridgeResponse(SReadPacket packet)
            : base(packet)
        {
            // The packet must be a TimeOfUseEnergyCB2ReadMeterDataResponsePacket; otherwise
            // Response is null and the record copy throws.
            Response = packet as TimeOfUseEnergyCB2ReadMeterDataResponsePacket;
            EnergyData = new ReadOnlyCollection<CB2TimeOfUseEnergyDataRecord>(Response.TimeOfUseEnergyDataRecords.ToList());
        }

        TimeOfUseEnergyCB2ReadMeterDataResponsePacket Response { get; }

        public CB2ReadMeterDataSubCommand SubCommand { get { return this.Response.SubCommand; } }

        public DeviceClass DeviceClass { get { return this.Response.DeviceClass; } }

        public ReadOnlyCollection<CB2TimeOfUseEnergyDataRecord> EnergyData { get; }

        public override byte SequenceNumber
        {
            get { return Response.CommandSeqNum; }
        }
    }
}
