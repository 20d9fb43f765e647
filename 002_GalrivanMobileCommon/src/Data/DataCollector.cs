/*
 * Stores the settings of one data collector as a single row: reading options for unattended and
 * Bluetooth wand use, which market types of endpoint to collect, RF defaults, up to three default
 * wakeup tones, and an optional daylight-saving window. Every property writes through the
 * inherited Set helper, and the base class supplies the row's Id and update ticks.
 */
namespace Galrivan.Mobile.Common.Data
{
	using System;
	using Galrivan.Mobile.Common.Enumerations;
	using Galrivan.Mobile.Common;
	using Galrivan.Mobile.Common.Repository;
	using SQLite;
	using GalaSoft.MvvmLight;

	public class DataCollector : AzureTableEntityBase
	{
		private bool m_AddBufferedReadsUnattended;
		private bool m_BlueToothWandEnabled;
		/// <summary>
		/// Four independent market-type switches; any combination, including all false, can be
		/// stored.
		/// </summary>
		private bool m_CollElectricMarketTypeEndpoints;
		private bool m_CollGasMarketTypeEndpoints;
		private bool m_CollOtherMarketTypeEndpoints;
		private bool m_CollWaterMarketTypeEndpoints;
		/// <summary>
		/// Stored exactly as given, with no range check here.
		/// </summary>
		private double m_DefaultRFFrequency;
		private int m_DefaultRFMode;
		/// <summary>
		/// Three separate wakeup tone slots, each a WakeupToneType set on its own.
		/// </summary>
		private WakeupToneType m_DefaultWakeupTone;
		private WakeupToneType m_DefaultWakeupTone2;
		private WakeupToneType m_DefaultWakeupTone3;
		/// <summary>
		/// Three separate flags; nothing here links StartAppInUnattendedReaderMode or
		/// AddBufferedReadsUnattended to EnableUnattendedReader.
		/// </summary>
		private bool m_EnableUnattendedReader;
		private bool m_StartAppInUnattendedReaderMode;
		/// <summary>
		/// Nullable, so either end of the window can be missing; no check ties the start to the
		/// stop.
		/// </summary>
		private DateTime? m_DSTStartDateTime;
		private DateTime? m_DSTStopDateTime;

		public DataCollector()
		{
		}

		public bool AddBufferedReadsUnattended
		{
			get
			{
				return m_AddBufferedReadsUnattended;
			}
			set
			{
				Set(ref m_AddBufferedReadsUnattended, value);
			}
		}

		public bool BlueToothWandEnabled
		{
			get
			{
				return m_BlueToothWandEnabled;
			}
			set
			{
				Set(ref m_BlueToothWandEnabled, value);
			}
		}

		public bool CollElectricMarketTypeEndpoints
		{
			get
			{
				return m_CollElectricMarketTypeEndpoints;
			}
			set
			{
				Set(ref m_CollElectricMarketTypeEndpoints, value);
			}
		}

		public bool CollGasMarketTypeEndpoints
		{
			get
			{
				return m_CollGasMarketTypeEndpoints;
			}
			set
			{
				Set(ref m_CollGasMarketTypeEndpoints, value);
			}
		}

		public bool CollOtherMarketTypeEndpoints
		{
			get
			{
				return m_CollOtherMarketTypeEndpoints;
			}
			set
			{
				Set(ref m_CollOtherMarketTypeEndpoints, value);
			}
		}

		public bool CollWaterMarketTypeEndpoints
		{
			get
			{
				return m_CollWaterMarketTypeEndpoints;
			}
			set
			{
				Set(ref m_CollWaterMarketTypeEndpoints, value);
			}
		}

		public double DefaultRFFrequency
		{
			get
			{
				return m_DefaultRFFrequency;
			}
			set
			{
				Set(ref m_DefaultRFFrequency, value);
			}
		}

		public int DefaultRFMode
		{
			get
			{
				return m_DefaultRFMode;
			}
			set
			{
				Set(ref m_DefaultRFMode, value);
			}
		}

		public WakeupToneType DefaultWakeupTone
		{
			get
			{
				return m_DefaultWakeupTone;
			}
			set
			{
				Set(ref m_DefaultWakeupTone, value);
			}
		}

		public WakeupToneType DefaultWakeupTone2
		{
			get
			{
				return m_DefaultWakeupTone2;
			}
			set
			{
				Set(ref m_DefaultWakeupTone2, value);
			}
		}

		public WakeupToneType DefaultWakeupTone3
		{
			get
			{
				return m_DefaultWakeupTone3;
			}
			set
			{
				Set(ref m_DefaultWakeupTone3, value);
			}
		}

		public bool EnableUnattendedReader
		{
			get
			{
				return m_EnableUnattendedReader;
			}
			set
			{
				Set(ref m_EnableUnattendedReader, value);
			}
		}

		public bool StartAppInUnattendedReaderMode
		{
			get
			{
				return m_StartAppInUnattendedReaderMode;
			}
			set
			{
				Set(ref m_StartAppInUnattendedReaderMode, value);
			}
		}

		public DateTime? DSTStartDateTime
		{
			get
			{
				return m_DSTStartDateTime;
			}
			set
			{
				Set(ref m_DSTStartDateTime, value);
			}
		}

		public DateTime? DSTStopDateTime
		{
			get
			{
				return m_DSTStopDateTime;
			}
			set
			{
				Set(ref m_DSTStopDateTime, value);
			}
		}
	}
}
