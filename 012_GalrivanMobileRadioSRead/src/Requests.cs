using System;
using System.Linq;
using Galrivan.Mobile.Pnapi.StandardTables;
using Galrivan.Mobile.Pnapi.TwoWayAmr;
using Galrivan.Mobile.Radio.TwoWayAmr;
namespace Galrivan.Mobile.Radio.SRead {
	/// <summary>
	/// CB2ReadMeterData command
	/// </summary>
	public partial class CB2ReadMeterDataRequest:TwoWayCmdListRec {
		/// <summary>Gets the sub command type.</summary>
		/// <value>The sub command type.</value>
		public CB2ReadMeterDataSubCommand SubCommandType {
			get {
				return subCommandType;
			}
		}
		/// <summary>Gets the requested data.</summary>
		/// <value>The requested data.</value>
		public byte RequestedData {
			get {
				return requestedData;
			}
		}
	}
	/// <summary>
	/// ChannelizedEMIMO Request
	/// </summary>
	public partial class ChannelizedEmimoRequest : TwoWayCmdListRec {
		/// <summary>Gets the requested date time UTC.</summary>
		/// <value>The requested date time UTC.</value>
		public DateTime? RequestedDateTimeUTC {
			get {
				// Nullable here, so callers must handle a request that carries no date before
				// using the value.
				return dayCheck;
			}
		}

		/// <summary>Gets the channel.</summary>
		/// <value>The channel.</value>
		public byte Channel {
			get {
				// A byte, so only channels 0 to 255 can be addressed.
				return channel;
			}
		}
	}
	/// <summary>
	/// 118 Check command
	/// </summary>
	public partial class Check118Request : TwoWayCmdListRec {
		/// <summary>
		/// Sub Command Type
		/// </summary>
		public Check118SubCommand SubCommandType {
			get {
				return subCommandType;
			}
		}
	}
	/// <summary>CpReadBase</summary>
	public partial class CPReadDailyRequestBase : TwoWayCmdListRec {
		/// <summary>
		/// The number of days back from current day that we want our table
		/// read to start
		/// </summary>
		public int NumberOfDaysBackFromCurrent {
			get {
				// Held as an int while the day count is a byte, so the start offset is not bounded
				// by the 255-day limit on the count.
				return numberOfDaysBackFromCurrent;
			}
		}

		/// <summary>
		/// The number of days we should attempt to read from the starting date
		/// </summary>
		public byte NumberOfDaysToRead {
			get {
				// A byte, so at most 255 days can be requested in one read, counted from the start
				// day set by NumberOfDaysBackFromCurrent.
				return numberOfDaysToRead;
			}
		}
	}
	/// <summary>
	/// EMIMO Request
	/// </summary>
	public partial class EmimoRequest : TwoWayCmdListRec {
		/// <summary>Gets the requested date time UTC.</summary>
		/// <value>The requested date time UTC.</value>
		public DateTime? RequestedDateTimeUTC {
			get {
				// Nullable like the other EMIMO and MIMO dates, so check HasValue before reading
				// Value.
				return dayCheck;
			}
		}
	}
	/// <summary>
	/// Forty Daily Channel Interval Request
	/// </summary>
	public partial class FortyDailyChannelIntervalRequest : TwoWayCmdListRec {
		/// <summary>Gets the requested date time UTC.</summary>
		/// <value>The requested date time UTC.</value>
		public DateTime RequestedDateTimeUTC {
			get {
				// Unlike the MIMO and EMIMO requests, this date is a non-nullable DateTime, so it
				// always holds a value and callers need no null check.
				return dayCheck;
			}
		}
	}
	/// <summary>
	/// Forty Daily Request
	/// </summary>
	public partial class FortyDailyRequest : TwoWayCmdListRec {

		/// <summary>Gets the requested date time UTC.</summary>
		/// <value>The requested date time UTC.</value>
		public DateTime RequestedDateTimeUTC {
			get {
				return dayCheck;
			}
		}
	}
	/// <summary>
	/// MIMO Request
	/// </summary>
	public partial class MimoRequest : TwoWayCmdListRec {
		/// <summary>Gets the requested date time UTC.</summary>
		/// <value>The requested date time UTC.</value>
		public DateTime? RequestedDateTimeUTC {
			get {
				return dayCheck;
			}
		}
	}
	/// <summary>
	/// Table Read Channel Intervals Request
	/// </summary>
	public partial class TableReadChannelIntervalsRequest : TwoWayCmdListRec {
		/// <summary>
		/// Gets the channel and interval.
		/// </summary>
		/// <value>
		/// The channel and interval.
		/// </value>
		public byte ChannelAndInterval {
			get {
				// One byte holds both values, so any channel and interval split must fit in 8
				// bits.
				return channelAndInterval;
			}
		}
	}
	/// <summary>24HourlyChannelIntervals</summary>
	public partial class TwentyFourHourlyChannelIntervalRequest : TwoWayCmdListRec {
		/// <summary>Gets the requested date time UTC.</summary>
		/// <value>The requested date time UTC.</value>
		public DateTime RequestedDateTimeUTC {
			get {
				// Always returns a value, since this date is a non-nullable DateTime as in the
				// forty-daily requests.
				return dayCheck;
			}
		}
	}
}
