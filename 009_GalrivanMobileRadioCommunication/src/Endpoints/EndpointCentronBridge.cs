/*
 * Models a CentronBridge radio endpoint. Parse records the packet's extended type and subtype and
 * wraps the packet in an EndpointReadingCentronBridge. BuildTwoWayResponse picks a typed response
 * wrapper from the subtype's phase and the packet's runtime class. The reading decodes two tamper
 * bytes bit by bit, at indexes that move one place later for Secure_Scm_Plus packets, which also
 * carry their own 32-bit endpoint time. The subtype extension methods separate phase 1 from other
 * subtypes and single phase from poly phase, and both the response choice and the nullable tamper
 * fields rely on them.
 */
using Galrivan.Mobile.Radio.Communication.SRead.Properties;
using Galrivan.Mobile.Radio.SRead;
using System;
using System.Linq;

namespace Galrivan.Mobile.Radio.Communication.SRead.Endpoints
{
	public class EndpointCentronBridge : ChoiceConnectEndpoint, ISupportConsumption, ISupportExtendedTypes
	{
		public override EndpointType EndpointType { get { return EndpointType.CentronBridge; } }
		public byte ExtendedType { get; private set; }
		public EndpointCentronBridgeSubtype Subtype { get; private set; }
		public override string EndpointTypeName { get { return Resources.EndpointCentronBridge_TypeName; } }
		public EndpointReading Reading { get; private set; }

		internal EndpointCentronBridge(SReadPacket packet, DateTime? collectionTime)
			: base(packet, collectionTime)
		{ }

		/// <summary>
		/// Until this runs, Reading, ExtendedType and Subtype hold their defaults. Each call
		/// replaces all three with values from the given packet and returns the new reading.
		/// </summary>
		public EndpointReading Parse(SReadPacket packet, DateTime? collectionTime)
		{
			ExtendedType = packet.EndpointType;
			Subtype = (EndpointCentronBridgeSubtype)packet.EndpointSubtype;
			Reading = new EndpointReadingCentronBridge(packet, collectionTime);
			return Reading;
		}

		/// <summary>
		/// Phase-1 subtypes are matched only against the five phase-1 packet classes, and every
		/// other subtype only against the channel-interval, demand-reset and CB2 read-meter-data
		/// classes; DemandResetResponsePacket is in both lists. Within a branch the first passing
		/// test wins, so if one listed class derives from another, the order decides which wrapper
		/// is built. A packet matching nothing, such as a channel-interval packet whose subtype is
		/// phase 1, falls through to the base implementation.
		/// </summary>
		internal override TwoWayResponse BuildTwoWayResponse(SReadPacket packet)
		{
			TwoWayResponse response = null;

			if (((EndpointCentronBridgeSubtype)packet.EndpointSubtype).IsPhase1())
			{
				if (packet is MimoResponsePacket)
					response = new MimoCentronBridgeResponse((MimoResponsePacket)packet);
				else if (packet is TwentyFourHourlyResponsePacket)
					response = new TwentyFourHourlyCentronBridgeResponse((TwentyFourHourlyResponsePacket)packet);
				else if (packet is FortyDailyResponsePacket)
					response = new FortyDailyCentronBridgeResponse((FortyDailyResponsePacket)packet);
				else if (packet is TableReadResponsePacket)
					response = new TableReadCentronBridgeResponse((TableReadResponsePacket)packet);
				else if (packet is DemandResetResponsePacket)
					response = new DemandResetCentronBridgeResponse((DemandResetResponsePacket)packet);
			}
			else if (packet is ChannelizedEmimoResponsePacket)
				response = new ChannelizedEmimoCentronBridgeResponse((ChannelizedEmimoResponsePacket)packet);
			else if (packet is TwentyFourHourlyChannelIntervalsResponsePacket)
				response = new TwentyFourHourlyChannelIntervalsCentronBridgeResponse((TwentyFourHourlyChannelIntervalsResponsePacket)packet);
			else if (packet is FortyDailyChannelIntervalsResponsePacket)
				response = new FortyDailyChannelIntervalsCentronBridgeResponse((FortyDailyChannelIntervalsResponsePacket)packet);
			else if (packet is TableReadChannelIntervalsResponsePacket)
				response = new TableReadChannelIntervalsCentronBridgeResponse((TableReadChannelIntervalsResponsePacket)packet);
			else if (packet is DemandResetResponsePacket)
				response = new DemandResetCentronBridgeResponse((DemandResetResponsePacket)packet);
			else if (packet is AdvancedTotalDemandResetResponsePacket)
				response = new AdvancedTotalDemandResetCentronBridgeResponse((AdvancedTotalDemandResetResponsePacket)packet);
			else if (packet is AdvancedTOUDemandResetResponsePacket)
				response = new AdvancedTOUDemandResetCentronBridgeResponse((AdvancedTOUDemandResetResponsePacket)packet);
			else if (packet is TimeOfUsePreviousOrCurrentCB2ReadMeterDataResponsePacket)
				response = new TimeOfUseDemandEnergyReadMeterDataCentronBridgeResponse((TimeOfUsePreviousOrCurrentCB2ReadMeterDataResponsePacket)packet);
			else if (packet is TimeOfUseEnergyCB2ReadMeterDataResponsePacket)
				response = new TimeOfUseEnergyReadMeterDataCentronBridgeResponse((TimeOfUseEnergyCB2ReadMeterDataResponsePacket)packet);
			else if (packet is TotalPreviousOrCurrentDemandEnergyCB2ReadMeterDataResponsePacket)
				response = new TotalDemandEnergyReadMeterDataCentronBridgeResponse((TotalPreviousOrCurrentDemandEnergyCB2ReadMeterDataResponsePacket)packet);
			else if (packet is TotalEnergyCB2ReadMeterDataResponsePacket)
				response = new TotalEnergyReadMeterDataCentronBridgeResponse((TotalEnergyCB2ReadMeterDataResponsePacket)packet);
			else if (packet is RegisterCB2ReadMeterDataResponsePacket)
				response = new RegisterReadMeterDataCentronBridgeResponse((RegisterCB2ReadMeterDataResponsePacket)packet);

			return (response ?? base.BuildTwoWayResponse(packet));
		}
	}

	public class EndpointReadingCentronBridge : EndpointReading
	{
		/// <summary>
		/// Diagnostics packets (the secure SCM+ layout) carry a 4-byte endpoint time at bytes 9 to
		/// 12, which pushes both tamper bytes one place later than in other packets.
		/// </summary>
		private int tamper1Index => PacketType == PacketType.Secure_Scm_Plus ? 14 : 13;
		private int tamper2Index => (PacketType == PacketType.Secure_Scm_Plus ? 15 : 14);

		public override DateTime? EndpointTime
		{
			get
			{
				// Bytes 9 to 12 are joined big-endian, so 0x00, 0x01, 0x02, 0x03 give 0x00010203 =
				// 66051, which FromRelativeTimeReference32ToDateTime converts. Other packet types
				// keep the base time.
				if (PacketType == PacketType.Secure_Scm_Plus)
				{
					return ((uint)RawRead.Data[9] << 24 | (uint)RawRead.Data[10] << 16 | (uint)RawRead.Data[11] << 8 | RawRead.Data[12]).FromRelativeTimeReference32ToDateTime();
				}

				return base.EndpointTime;
			}
		}

		#region Diagnostics Tamper Data properties
		/// <summary>
		/// The second tamper byte packs five fields, low bit first: bits 0-1 removal tamper, 2-3
		/// service status, 4-5 configuration change counter, bit 6 transition pending and bit 7
		/// reverse rotation. For 0xCD (1100 1101) that gives RemovalTamper 1, Connected, counter 0,
		/// and both flags true.
		/// </summary>
		public int RemovalTamper
		{
			get { return RawRead.Data[tamper2Index] & 0x03; }
		}

		public ServiceStatus ServiceStatus
		{
			get
			{
				// Shift binds tighter than &, so this takes bits 2 and 3 as a value from 0 to 3.
				int status = RawRead.Data[tamper2Index] >> 2 & 0x03;

				switch (status)
				{
					case 0:
						return ServiceStatus.Disconnected;

					case 1:
						return ServiceStatus.Armed;

					case 2:
						return ServiceStatus.NotSupported;

					case 3:
						return ServiceStatus.Connected;

					default:
						return ServiceStatus.Unknown;
				}
			}
		}

		public int MeterConfigurationChangeCounter
		{
			get { return RawRead.Data[tamper2Index] >> 4 & 0x03; }
		}

		public bool TransitionPending
		{
			get { return (RawRead.Data[tamper2Index] >> 6 & 0x01) == 1; }
		}

		public bool ReverseRotation
		{
			get { return (RawRead.Data[tamper2Index] >> 7 & 0x01) == 1; }
		}

		/// <summary>
		/// The first tamper byte holds bits 0-1 inversion counter, bit 2 loss of phase, bits 3-4
		/// magnetic counter, bit 5 register communication error, bit 6 non-fatal and bit 7 fatal
		/// meter error.
		/// </summary>
		public int InversionTamperCounter
		{
			get { return RawRead.Data[tamper1Index] & 0x03; }
		}

		/// <summary>
		/// Null for the subtypes IsSinglePhase accepts; otherwise bit 2 of the first tamper byte.
		/// </summary>
		public bool? LossOfPhase
		{
			get
			{
				return !((EndpointCentronBridgeSubtype)this.RawRead.EndpointSubtype).IsSinglePhase() ? (RawRead.Data[tamper1Index] >> 2 & 0x01) == 1 : new bool?();
			}
		}

		/// <summary>
		/// Null for phase-1 subtypes; for the rest, bits 3 and 4 give a counter from 0 to 3, so
		/// 0x18 gives 3.
		/// </summary>
		public int? MagneticTamperCounter
		{
			get
			{
				return !((EndpointCentronBridgeSubtype)this.RawRead.EndpointSubtype).IsPhase1() ? RawRead.Data[tamper1Index] >> 3 & 0x03 : new int?();
			}
		}

		public bool RegisterCommunicationError
		{
			get { return (RawRead.Data[tamper1Index] >> 5 & 0x01) == 1; }
		}

		public bool NonFatalMeterError
		{
			get { return (RawRead.Data[tamper1Index] >> 6 & 0x01) == 1; }
		}

		public bool FatalMeterError
		{
			get { return (RawRead.Data[tamper1Index] >> 7 & 0x01) == 1; }
		}
		#endregion

		internal EndpointReadingCentronBridge(SReadPacket packet, DateTime? collectionTime)
			: base(packet, collectionTime)
		{ }
	}

	public static class EndpointCentronBridgeSubtypeExtension
	{
		/// <summary>
		/// True only for the two Phase1 subtypes. Any other value returns false, including a packet
		/// byte cast to an undefined enum value.
		/// </summary>
		public static bool IsPhase1(this EndpointCentronBridgeSubtype subtype)
		{
			return new EndpointCentronBridgeSubtype[] { EndpointCentronBridgeSubtype.Phase1PolyPhase
																									, EndpointCentronBridgeSubtype.Phase1SinglePhase
																								}.Contains(subtype);
		}

		/// <summary>
		/// True for the single-phase subtype of either phase; poly-phase and unlisted values return
		/// false.
		/// </summary>
		public static bool IsSinglePhase(this EndpointCentronBridgeSubtype subtype)
		{
			return new EndpointCentronBridgeSubtype[] { EndpointCentronBridgeSubtype.Phase1SinglePhase
																									, EndpointCentronBridgeSubtype.Phase2SinglePhase
																								}.Contains(subtype);
		}
	}
}
