using System;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Extensions;
using Galrivan.Mobile.Common.Interfaces;
using SQLite;
using GalaSoft.MvvmLight;
using Newtonsoft.Json;
using System.Linq;

namespace Galrivan.Mobile.Common.Data
{
	public class AdvancedAMRRead : AzureTableEntityBase, IRouteTableExtended
	{
		private string m_RouteId;
		private int m_RequestSequenceNumber;
		private string m_MeterSessionId;
		private string m_MeterSessionAdvAMRId;
		/// <summary>
		/// Nullable, so that a missing interval value stays distinct from a real zero.
		/// </summary>
		private int? m_IntervalConsumption;
		private int m_IntervalStatus;
		private int m_SecondaryIntervalStatus;
		private string m_RawRead;
		private string m_SecondaryRawRead;
		private string m_ReadFormatted;
		private string m_SecondaryReadFormatted;
		private int? m_CalculatedIntervalUsage;
		private long? m_IntervalReadDateTimeUtcTicks;
		private TimeSpan? m_IntervalReadDateTimeOffset;
		private bool m_TimeChangedDuringInterval;
		private string m_UpdatedAtTicksForTransport;

		/// <summary>
		/// Non-unique index, because many reads share one route, meter session or AMR id.
		/// </summary>
		[Indexed(Unique = false)]
		public string RouteId
		{
			get
			{
				return m_RouteId;
			}
			set
			{
				Set(ref m_RouteId, value);
			}
		}

		public int RequestSequenceNumber
		{
			get
			{
				return m_RequestSequenceNumber;
			}
			set
			{
				Set(ref m_RequestSequenceNumber, value);
			}
		}

		[Indexed(Unique = false)]
		public string MeterSessionId
		{
			get
			{
				return m_MeterSessionId;
			}
			set
			{
				Set(ref m_MeterSessionId, value);
			}
		}

		[Indexed(Unique = false)]
		public string MeterSessionAdvAMRId
		{
			get
			{
				return m_MeterSessionAdvAMRId;
			}
			set
			{
				Set(ref m_MeterSessionAdvAMRId, value);
			}
		}

		public int? IntervalConsumption
		{
			get
			{
				return m_IntervalConsumption;
			}
			set
			{
				Set(ref m_IntervalConsumption, value);
			}
		}

		public int IntervalStatus
		{
			get
			{
				return m_IntervalStatus;
			}
			set
			{
				Set(ref m_IntervalStatus, value);
			}
		}

		public int SecondaryIntervalStatus
		{
			get
			{
				return m_SecondaryIntervalStatus;
			}
			set
			{
				Set(ref m_SecondaryIntervalStatus, value);
			}
		}

		public string RawRead
		{
			get
			{
				return m_RawRead;
			}
			set
			{
				Set(ref m_RawRead, value);
			}
		}

		public string SecondaryRawRead
		{
			get
			{
				return m_SecondaryRawRead;
			}
			set
			{
				Set(ref m_SecondaryRawRead, value);
			}
		}

		public string ReadFormatted
		{
			get
			{
				return m_ReadFormatted;
			}
			set
			{
				Set(ref m_ReadFormatted, value);
			}
		}

		public string SecondaryReadFormatted
		{
			get
			{
				return m_SecondaryReadFormatted;
			}
			set
			{
				Set(ref m_SecondaryReadFormatted, value);
			}
		}

		public int? CalculatedIntervalUsage
		{
			get
			{
				return m_CalculatedIntervalUsage;
			}
			set
			{
				Set(ref m_CalculatedIntervalUsage, value);
			}
		}

		/// <summary>
		/// Transaction community standard requires all dates use UTC.
		/// </summary>			
		[Ignore]
		public DateTimeOffset? IntervalReadDateTime
		{
			get
			{
				// The stored ticks are UTC, but the DateTimeOffset constructor wants local ticks,
				// so the offset is added back. For example, 12:00 UTC stored with +02:00 comes
				// back as 14:00 +02:00. With no stored offset, the value comes back at offset
				// zero.
				return IntervalReadDateTimeUtcTicks.HasValue ? (IntervalReadDateTimeOffset.HasValue ? new DateTimeOffset(IntervalReadDateTimeUtcTicks.Value + IntervalReadDateTimeOffset.Value.Ticks, IntervalReadDateTimeOffset.Value) : new DateTimeOffset(IntervalReadDateTimeUtcTicks.Value, TimeSpan.Zero)) : (DateTimeOffset?) null;
			}
			set
			{
				// UTC ticks and offset are written together. Assigning null clears both, so the
				// getter never sees offset without ticks.
				IntervalReadDateTimeUtcTicks = value == null ? (long?) null : value.Value.UtcTicks;
				IntervalReadDateTimeOffset = value == null ? (TimeSpan?) null : value.Value.Offset;
			}
		}

		/// <summary>
		/// Internal use property for mapping the UtcTicks;
		/// </summary>
		public long? IntervalReadDateTimeUtcTicks
		{
			get
			{
				return m_IntervalReadDateTimeUtcTicks;
			}
			set
			{
				Set(ref m_IntervalReadDateTimeUtcTicks, value);
			}
		}

		/// <summary>
		/// Internal use property for mapping the TimeOffset;
		/// </summary>
		public TimeSpan? IntervalReadDateTimeOffset
		{
			get
			{
				return m_IntervalReadDateTimeOffset;
			}
			set
			{
				Set(ref m_IntervalReadDateTimeOffset, value);
			}
		}

		/// <summary>
		/// set if the time is changed in the middle of an interval
		/// </summary>
		public bool TimeChangedDuringInterval
		{
			get
			{
				return m_TimeChangedDuringInterval;
			}
			set
			{
				Set(ref m_TimeChangedDuringInterval, value);
			}
		}

		/// <summary>
		/// Since the property UpdatedAt, from the server is used to determine record processing we need to 
		/// temporarily hold the incoming Ticks representation to insure the result UpDateAt is created by the server.
		/// When reads are created locally, the UpdatedAt is written to storage using the server supplied value.
		/// </summary>			
		[Ignore]
		public string UpdatedAtTicksForTransport
		{
			get
			{
				return m_UpdatedAtTicksForTransport;
			}
			set
			{
				// The setter bypasses Set, so changing this raises no change notification. Being
				// [Ignore], it is never written to the local table.
				m_UpdatedAtTicksForTransport = value;
			}
		}
	}
}
