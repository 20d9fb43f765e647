/*
 * Wraps a time-of-use previous-or-current Centron Bridge read-meter-data packet as a demand-data
 * response. It exposes the demand reset count, the UTC time of the previous reset and a snapshot
 * of the demand records.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Galrivan.Mobile.Radio.SRead;
using Galrivan.Mobile.Radio.Communication.SRead.Interfaces;

namespace Galrivan.Mobile.Radio.Communication.SRead.Endpoints
{
	public class TimeOfUseDemandEnergyReadMeterDataCentronBridgeResponse : TwoWayResponse, ICentronBridgeReadDemandDataResponse
	{
		internal TimeOfUseDemandEnergyReadMeterDataCentronBridgeResponse(SReadPacket packet)
			: base(packet)
		{
			// Any packet that is not a TimeOfUsePreviousOrCurrentCB2ReadMeterDataResponsePacket
			// leaves Response null, and the next line throws.
			Response = packet as TimeOfUsePreviousOrCurrentCB2ReadMeterDataResponsePacket;
			DemandData = new ReadOnlyCollection<CB2TimeOfUseDemandDataRecord>(Response.TimeOfUseDemandDataRecords.ToList());
		}

		TimeOfUsePreviousOrCurrentCB2ReadMeterDataResponsePacket Response { get; }

		public CB2ReadMeterDataSubCommand SubCommand { get { return this.Response.SubCommand; } }

		public DeviceClass DeviceClass { get { return this.Response.DeviceClass; } }

		public int DemandResetCount { get { return this.Response.NumberOfDemandResets;	} }

		/// <summary>
		/// The raw 32-bit endpoint time is converted to UTC on every access.
		/// </summary>
		public DateTime PrevDemandResetDateTime { get { return T25ParsingMethods.UtcTimeFromEndpointTime32(this.Response.TimeOfPreviousDemandReset); } }

		public ReadOnlyCollection<CB2TimeOfUseDemandDataRecord> DemandData { get; }

		public override byte SequenceNumber
		{
			get { return Response.CommandSeqNum; }
		}
	}
}
