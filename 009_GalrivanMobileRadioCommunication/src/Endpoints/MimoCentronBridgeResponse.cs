/*
 * Wraps a MIMO response packet for a CentronBridge endpoint and passes through its reading, time
 * and sequence number. It splits the 16-bit tamper word into two bytes, so 0x12AB gives Tamper1
 * 0x12 and Tamper2 0xAB.
 */
using Galrivan.Mobile.Radio.SRead;
using System;

namespace Galrivan.Mobile.Radio.Communication.SRead.Endpoints
{
	public class MimoCentronBridgeResponse : TwoWayResponse
	{
		MimoResponsePacket Response { get; }

		#region Properties
		public uint MimoReading
		{
			get { return Response.MimoReading; }
		}

		public DateTime MimoReadingDateTime
		{
			get { return Response.MimoReadingDateTime; }
		}

		public override byte SequenceNumber
		{
			get { return Response.CommandSeqNum; }
		}

		public byte Tamper1
		{
			get { return (byte)(Response.TamperWord >> 8); }
		}

		public byte Tamper2
		{
			get { return (byte)(Response.TamperWord & 0xFF); }
		}
		#endregion

		internal MimoCentronBridgeResponse(SReadPacket packet) : base(packet)
		{
			Response = packet as MimoResponsePacket;
		}
	}
}
