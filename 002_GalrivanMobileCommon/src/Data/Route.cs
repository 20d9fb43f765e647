/*
 * Holds one meter-reading route as a SQLite-mapped row, together with the per-route figures its
 * list views bind to. Stored properties go through the base class's Set with their own names.
 * Derived ones such as PercentComplete, ProgressStatus and TextSizePercent have no setter, and
 * only RefreshProgress and Refresh announce their changes. Initialize must run once the repository
 * is available: it caches the display id, the first unprocessed customer's address, the location
 * and RF flags and the session total from repository queries. Until it runs, IsModelNull stays
 * true. The many read, skipped and missed counters have no logic here beyond their setters.
 */
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Common.Repository;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Galrivan.Mobile.Common.Data
{
	public class Route : AzureTableEntityBase, IRouteTable
	{
		/// <summary>
		/// Cached by Initialize as DisplayId followed by FileId, and null until then, which is what
		/// IsModelNull tests.
		/// </summary>
		private string m_DisplayRouteIdFileId;

		/// <summary>
		/// Full address of the first unprocessed customer, or null when the repository returns
		/// none; only Initialize sets it.
		/// </summary>
		private string m_FirstCustomerAddress;

		private string m_RouteId;
		private string m_DisplayId;
		private string m_FileId;
		private string m_DeviceId;
		/// <summary>
		/// TotalMeterCount and ProcessedMeterCount are separate from the session counts that
		/// PercentComplete, ProgressStatus and IsRouteComplete use.
		/// </summary>
		private int m_TotalMeterCount;
		private int m_ProcessedMeterCount;
		private string m_RouteMessage;
		private string m_TemporaryRouteMessage;
		private DateTime? m_RouteMessageShownTimestamp;
		private DateTime m_ScheduledReadDate;
		private ProcessingDirection m_ProcessingDirection;
		private string m_Cycle;
		private string m_RouteSurveyText1;
		private string m_RouteSurveyText2;
		private bool m_HasWandReadings;
		private TimeSpan m_RouteTime;
		private TimeSpan m_ActualRouteTime;
		private bool m_isEntireRouteLoaded;
		private bool m_resquenceOnReadOrder;
		/// <summary>
		/// Starts at DateTime.MinValue until a deletion time is assigned; DeletedByInfo and
		/// DeletedOnInfo print whatever it holds.
		/// </summary>
		private DateTime m_RouteDeletedDateTime = DateTime.MinValue;
		private bool m_isRouteDeletedManual;

		/// <summary>
		/// Written only by Initialize and UpdateAreAllRouteMetersMissingLocation, and exposed
		/// read-only through AreAllMetersMissingLocation.
		/// </summary>
		internal bool m_AreAllMetersMissingLocation;

		/// <summary>
		/// Written only by Initialize and UpdateRFReadsFlag, and exposed read-only through
		/// HasRFReads.
		/// </summary>
		internal bool m_HasRFReads;

		private int totalAAMRReadCount;

		private int skippedAAMRCount;

		private int missedAAMRCount;

		private int skippedExtendedCount;

		private int missedExtendedCount;

		private int readPromptedCount;

		private int skippedPromptedCount;

		private int missedPromptedCount;

		private List<MeterSessionAdvancedAMR> totalAAMRNoResponse = new List<MeterSessionAdvancedAMR>();

		private List<MeterSessionAdvancedAMR> totalAAMRWithResponse = new List<MeterSessionAdvancedAMR>();

		private List<MeterSessionAdvancedAMR> totalExtendedAMRNoResponse = new List<MeterSessionAdvancedAMR>();

		private List<MeterSessionAdvancedAMR> totalExtendedAMRWithResponse = new List<MeterSessionAdvancedAMR>();

		private List<MeterSessionAdvancedAMR> totalExtendedSANoResponse = new List<MeterSessionAdvancedAMR>();

		private List<MeterSessionAdvancedAMR> totalExtendedSAWithResponse = new List<MeterSessionAdvancedAMR>();

		private List<MeterSessionAdvancedAMR> totalPromptedWithResponse = new List<MeterSessionAdvancedAMR>();

		private List<MeterSessionAdvancedAMR> totalPromptedNoResponse = new List<MeterSessionAdvancedAMR>();

		/// <summary>
		/// Backs TotalMeterSessionCount and is the divisor in PercentComplete. Initialize writes
		/// this field directly from the repository count, so that write skips the property's Set
		/// call.
		/// </summary>
		internal int m_TotalRouteMeterSessionCount;

		private RouteDeleteType m_isRouteDeleted;

		private bool m_IsSelected = false;

		/// <summary>
		/// Management RouteId
		/// </summary>
		public string RouteId
		{
			get
			{
				return m_RouteId;
			}
			set 
			{
				// Each setter in this class hands Set the field by reference plus the exact
				// property name, so the name string has to change with any rename.
				Set<String>(ref m_RouteId, value, "RouteId");
			}
		}

		/// <summary>
		/// Collation Nocase -> not case sensitive during a select
		/// </summary>
		[Collation("nocase")]
		public string DisplayId
		{
			get
			{
				return m_DisplayId;
			}
			set
			{
				Set<String>(ref m_DisplayId, value, "DisplayId");
			}
		}

		public string FileId
		{
			get
			{
				return m_FileId;
			}
			set
			{
				Set<String>(ref m_FileId, value, "FileId");
			}
		}

		/// <summary>
		/// The device unique Id imei#
		/// </summary>
		[MaxLength(36), Collation("nocase")]
		public string DeviceId
		{
			get
			{
                    return m_DeviceId;
			}
			set
			{
				Set<String>(ref m_DeviceId, value, "DeviceId");
			}
		}

		public int TotalMeterCount
		{
			get
			{
				return m_TotalMeterCount;
			}
			set
			{
				Set<int>(ref m_TotalMeterCount, value, "TotalMeterCount");
			}
		}

		public int ProcessedMeterCount
		{
			get
			{
				return m_ProcessedMeterCount;
			}
			set
			{
				Set<int>(ref m_ProcessedMeterCount, value, "ProcessedMeterCount");
			}
		}

		public String RouteMessage
		{
			get
			{
				return m_RouteMessage;
			}
			set
			{
				Set(ref m_RouteMessage, value, "RouteMessage");
			}
		}

		public String TemporaryRouteMessage
		{
			get
			{
				return m_TemporaryRouteMessage;
			}
			set
			{
				Set(ref m_TemporaryRouteMessage, value, "TemporaryRouteMessage");
			}
		}

		public DateTime? RouteMessageShownTimestamp
		{
			get
			{
				return m_RouteMessageShownTimestamp;
			}
			set
			{
				Set(ref m_RouteMessageShownTimestamp, value, "RouteMessageShownTimestamp");
			}
		}

		public DateTime ScheduledReadDate
		{
			get
			{
				return m_ScheduledReadDate;
			}
			set
			{
				Set(ref m_ScheduledReadDate, value, "ScheduledReadDate");
			}
		}


		/// <summary>
		/// ToShortDateString follows the current culture, whereas FormattedScheduledReadDate uses a
		/// fixed month, day and year pattern.
		/// </summary>
		public string ScheduledReadDateNoTime
		{
			get
			{
				return m_ScheduledReadDate.ToShortDateString();
			}
		}

		public ProcessingDirection ProcessingDirection
		{
			get
			{
				return m_ProcessingDirection;
			}
			set
			{
				Set(ref m_ProcessingDirection, value, "ProcessingDirection");
			}
		}

		public String Cycle
		{
			get
			{
				return m_Cycle;
			}
			set
			{
				Set(ref m_Cycle, value, "Cycle");
			}
		}

		public String RouteSurveyText1
		{
			get
			{
				return m_RouteSurveyText1;
			}
			set
			{
				Set(ref m_RouteSurveyText1, value, "RouteSurveyText1");
			}
		}

		public String RouteSurveyText2
		{
			get
			{
				return m_RouteSurveyText2;
			}
			set
			{
				Set(ref m_RouteSurveyText2, value, "RouteSurveyText2");
			}
		}

		/// <summary>
		/// If this route has wand reads or not (used for new message/wand data)
		/// </summary>
		public Boolean HasWandReadings
		{
			get
			{
				return m_HasWandReadings;
			}
			set
			{
				Set(ref m_HasWandReadings, value, "HasWandReadings");
			}
		}


		/// <summary>
		/// The time when the route is supposed to take
		/// </summary>
		public TimeSpan RouteTime
		{
			get
			{
				return m_RouteTime;
			}
			set
			{
				Set(ref m_RouteTime, value, "RouteTime");
			}
		}

		/// <summary>
		/// The actual route time
		/// </summary>
		public TimeSpan ActualRouteTime
		{
			get
			{
				return m_ActualRouteTime;
			}
			set
			{
				Set(ref m_ActualRouteTime, value, "ActualRouteTime");
			}
		}

		/// <summary>
		/// if route was after passthru, route contains all readings
		/// </summary>
		public Boolean IsEntireRouteLoaded
		{
			get
			{
				return m_isEntireRouteLoaded;
			}
			set
			{
				Set(ref m_isEntireRouteLoaded, value, "IsEntireRouteLoaded");
			}
		}

		/// <summary>
		/// If route was after passthru, require route to be
		/// resequenced to meter reading order for validation
		/// </summary>
		public Boolean ResequenceByReadOrder
		{
			get
			{
				return m_resquenceOnReadOrder;
			}
			set
			{
				Set(ref m_resquenceOnReadOrder, value, "ResequenceByReadOrder");
			}
		}

		/// <summary>
		/// if the route was deleted or not
		/// </summary>
		public RouteDeleteType IsRouteDeleted
		{
			get
			{
				return m_isRouteDeleted;
			}
			set
			{
				Set(ref m_isRouteDeleted, value, "IsRouteDeleted");
			}
		}

		public DateTime RouteDeletedDateTime
		{
			get
			{
				return m_RouteDeletedDateTime;
			}
			set
			{
				Set(ref m_RouteDeletedDateTime, value, "RouteDeletedDateTime");
			}
		}

		/// <summary>
		/// Set when the reader deleted the route on the device; such routes are kept through a merge
		/// and purged after the retention period.
		/// </summary>
		public bool IsRouteDeletedManual
		{
			get
			{
				return m_isRouteDeletedManual;
			}
			set
			{
				Set(ref m_isRouteDeletedManual, value, "IsRouteDeletedManual");
			}
		}

		/// <summary>
		/// Ignore keeps the selection out of the SQLite table, so a route read back from storage
		/// starts with the field's initial false.
		/// </summary>
		[Ignore]
		public Boolean IsSelected
		{
			get
			{
				return m_IsSelected;
			}
			set
			{
				Set(ref m_IsSelected, value, "IsSelected");
			}
		}

		public string FormattedScheduledReadDate
		{
			get
			{
				// Two-digit month and day and a four-digit year. In a .NET custom format the slash
				// is the culture's date separator, so a culture with another separator shows that
				// one.
				return ScheduledReadDate.ToString("MM/dd/yyyy");
			}
		}

		public Boolean HasRFReads
		{
			get
			{
				return m_HasRFReads;
			}
		}

		public String DisplayRouteIdFileId
		{
			get
			{
				return m_DisplayRouteIdFileId;
			}
		}

		/// <summary>
		/// Whether the route's row has nothing to show yet: Initialize has not worked out its
		/// figures, so its progress is not shown.
		/// </summary>
		[Ignore]
		public bool IsModelNull => m_DisplayRouteIdFileId == null;

		public String FirstCustomerAddress
		{
			get
			{
				return m_FirstCustomerAddress;
			}
		}

		public Boolean AreAllMetersMissingLocation
		{
			get
			{
				return m_AreAllMetersMissingLocation;
			}
		}

		/// <summary>
		/// Queries with the route id it is given rather than this route's Id, replacing the cached
		/// flag with the repository's answer.
		/// </summary>
		public void UpdateRFReadsFlag(string routeId)
		{
			m_HasRFReads = m_Repository.HasRFReads(routeId);
		}

		/// <summary>
		/// Runs the same repository query as Initialize, with this route's own Id.
		/// </summary>
		public void UpdateAreAllRouteMetersMissingLocation()
		{
			m_AreAllMetersMissingLocation = m_Repository.AreAllRouteMetersMissingLocation(Id);
		}

		/// <summary>
		/// Has no await, so every repository call runs before the returned task is handed back. It
		/// calls through m_Repository, which must be non-null.
		/// </summary>
		public async Task Initialize()
		{
			// Uses the base class's Id. For example, DisplayId "12" and FileId "B" give "12B".
			// Because C# concatenation treats null as empty text, the cached value is never null
			// afterwards, so IsModelNull turns false even when both parts are null.
			string myRouteId = this.Id;

			// Compose display id
			m_DisplayRouteIdFileId = DisplayId + FileId;

			// First address
			Customer firstCustomer = m_Repository.GetFirstUnprocessedCustomer(myRouteId);
			// With no unprocessed customer the address becomes null instead of the access
			// throwing.
			m_FirstCustomerAddress = firstCustomer?.FullAddress;


			// Determoine if all meters are missing lat/lon
			m_AreAllMetersMissingLocation = m_Repository.AreAllRouteMetersMissingLocation(myRouteId);

			// Determine if RF reads
			m_HasRFReads = m_Repository.HasRFReads(myRouteId);

			// Determine meter sessions for the route

			m_TotalRouteMeterSessionCount = m_Repository.GetTotalRouteMeterSessionCount(myRouteId);
		}
		

		/// <summary>
		/// Announces IsSelected and then the progress figures, so bound rows redraw both after a
		/// selection or count change.
		/// </summary>
		public void Refresh()
		{
			//Notify subscribers
			RaisePropertyChanged("IsSelected");
			RefreshProgress();
		}

		/// <summary>
		/// Changes none of the three time strings; the notifications only make bound views read
		/// their current values again.
		/// </summary>
		public void RefreshRouteTime()
		{
			//Notify subscribers
			RaisePropertyChanged("TotalRouteTime");
			RaisePropertyChanged("RemainingRouteTime");
			RaisePropertyChanged("ElapsedRouteTime");
		}

		/// <summary>
		/// These three are computed and have no setter, so these calls are how views in this class
		/// learn they changed. Call this after ProcessedMeterSessionCount or TotalMeterSessionCount
		/// is updated.
		/// </summary>
		public void RefreshProgress()
		{
			//Notify subscribers
			RaisePropertyChanged("ProgressStatus");
			RaisePropertyChanged("PercentComplete");
			RaisePropertyChanged("TextSizePercent");
		}

		/// <summary>
		/// Gets a value indicating if the route is completed
		/// </summary>
		/// <returns>(If the route can be cleared from the device</returns>
		public bool IsRouteComplete
		{
			get
			{
				// Only missed sessions decide this. A route with skipped but no missed sessions
				// counts as complete, and so does one whose missed count was never set, since the
				// field starts at 0.
				return (MissedMeterSessionCount == 0);
			}
		}

		//for Xamarin
		public float TextSizePercent
		{
			get
			{
				// The exact comparison holds only when processed equals total. For example, 119 of
				// 120 truncates to 0.99 and keeps the size of 75.
				if (PercentComplete == 1)
				{
					return 65;
				}
				else
				{
					return 75;
				}
			}
		}

		/// <summary>
		/// The number of meter sessions
		/// </summary>
		public int TotalMeterSessionCount
		{
			get
			{
				return m_TotalRouteMeterSessionCount;
			}
			set
			{
				Set<Int32>(ref m_TotalRouteMeterSessionCount, value, "TotalMeterSessionCount");
			}
		}

		public int ProcessedMeterSessionCount
		{
			get
			{
				return m_ProcessedMeterSessionCount;
			}
			set
			{
				Set<Int32>(ref m_ProcessedMeterSessionCount, value, "ProcessedMeterSessionCount");
			}
		}

		//Internal because persistence isn't needed
		internal int m_ProcessedMeterSessionCount;

		public int SkippedMeterSessionCount
		{
			get
			{
				return m_SkippedMeterSessionCount;
			}
			set
			{
				Set<Int32>(ref m_SkippedMeterSessionCount, value, "SkippedMeterSessionCount");
			}
		}

		//Internal because persistence isn't needed
		internal int m_SkippedMeterSessionCount;

		public int ReadMeterSessionCount
		{
			get
			{
				return m_ReadMeterSessionCount;
			}
			set
			{
				Set<Int32>(ref m_ReadMeterSessionCount, value, "ReadMeterSessionCount");
			}
		}

		//Internal because persistence isn't needed
		internal int m_ReadMeterSessionCount;

		/// <summary>
		/// Gets the percent complete of the route
		/// 
		/// This flows on to our binding below
		/// and the UI handles the conversion
		/// to #.##.
		/// </summary>
		public float PercentComplete
		{
			get
			{
				// Gives the processed share truncated, not rounded, to two places. For 37 of 120:
				// 37/120 = 0.3083, times 100 = 30.83, truncated to 30, divided by 100 = 0.30. A
				// total of 0 returns 0 instead of dividing by zero.
				return (float)((TotalMeterSessionCount == 0) ? 0 : Math.Truncate((double)(100 * ((float)ProcessedMeterSessionCount / (float)TotalMeterSessionCount))) / 100);
			}
		}


		/// <summary>
		/// Gets the progress status of the route.
		/// </summary>
		public String ProgressStatus
		{
			get
			{
				// For example, 37 processed of 120 gives "37 of 120".
				return String.Format("{0} of {1}",
					ProcessedMeterSessionCount,
					TotalMeterSessionCount);
			}
		}


		public int MissedMeterSessionCount
		{
			get
			{
				return m_MissedMeterSessionCount;
			}
			set
			{
				Set<Int32>(ref m_MissedMeterSessionCount, value, "MissedMeterSessionCount");
			}
		}

		int m_MissedMeterSessionCount;

		/// <summary>
		/// A public field rather than a property, so assigning it goes through no Set call and
		/// raises no notification.
		/// </summary>
		public TimeSpan TotalTime = TimeSpan.Zero;

		string totalRouteTime;

		public string TotalRouteTime
		{
			get
			{
				return totalRouteTime;
			}
			set
			{
				Set(ref totalRouteTime, value, "TotalRouteTime");
			}
		}

		string elapsedRouteTime;
		public string ElapsedRouteTime
		{
			get
			{
				return elapsedRouteTime;
			}
			set
			{
				Set(ref elapsedRouteTime, value, "ElapsedRouteTime");
			}
		}

		private string m_RemainingRouteTime;

		public string RemainingRouteTime
		{
			get
			{
				return m_RemainingRouteTime;
			}
			set
			{
				Set(ref m_RemainingRouteTime, value, "RemainingRouteTime");
			}
		}

		int totalRadioCount;

		public int TotalRadioCount
		{
			get
			{
				return totalRadioCount;
			}
			set
			{
				Set(ref totalRadioCount, value, "TotalRadioCount");
			}
		}

		int radioReadCount;

		public int RadioReadCount
		{
			get
			{
				return radioReadCount;
			}
			set
			{
				Set(ref radioReadCount, value, "RadioReadCount");
			}
		}

		int skippedRadioCount;

		public int SkippedRadioCount
		{
			get
			{
				return skippedRadioCount;
			}
			set
			{
				Set(ref skippedRadioCount, value, "SkippedRadioCount");
			}
		}

		int missedRadioCount;

		public int MissedRadioCount
		{
			get
			{
				return missedRadioCount;
			}
			set
			{
				Set(ref missedRadioCount, value, "MissedRadioCount");
			}
		}

		int totalKeyedCount;

		public int TotalKeyedCount
		{
			get
			{
				return totalKeyedCount;
			}
			set
			{
				Set(ref totalKeyedCount, value, "TotalKeyedCount");
			}
		}

		int keyedReadCount;

		public int KeyedReadCount
		{
			get
			{
				return keyedReadCount;
			}
			set
			{
				Set(ref keyedReadCount, value, "KeyedReadCount");
			}
		}
		int skippedKeyedCount;

		public int SkippedKeyedCount
		{
			get
			{
				return skippedKeyedCount;
			}
			set
			{
				Set(ref skippedKeyedCount, value, "SkippedKeyedCount");
			}
		}

		int missedKeyedCount;

		public int MissedKeyedCount
		{
			get
			{
				return missedKeyedCount;
			}
			set
			{
				Set(ref missedKeyedCount, value, "MissedKeyedCount");
			}
		}

		int totalWandCount;

		public int TotalWandCount
		{
			get
			{
				return totalWandCount;
			}
			set
			{
				Set(ref totalWandCount, value, "TotalWandCount");
			}
		}

		int wandReadCount;

		public int WandReadCount
		{
			get
			{
				return wandReadCount;
			}
			set
			{
				Set(ref wandReadCount, value, "WandReadCount");
			}
		}

		int skippedWandCount;

		public int SkippedWandCount
		{
			get
			{
				return skippedWandCount;
			}
			set
			{
				Set(ref skippedWandCount, value, "SkippedWandCount");
			}
		}

		int missedWandCount;

		public int MissedWandCount
		{
			get
			{
				return missedWandCount;
			}
			set
			{
				Set(ref missedWandCount, value, "MissedWandCount");
			}
		}

		int totalOpticalCount;

		public int TotalOpticalCount
		{
			get
			{
				return totalOpticalCount;
			}
			set
			{
				Set(ref totalOpticalCount, value, "TotalOpticalCount");
			}
		}

		int opticalReadCount;

		public int OpticalReadCount
		{
			get
			{
				return opticalReadCount;
			}
			set
			{
				Set(ref opticalReadCount, value, "OpticalReadCount");
			}
		}

		int skippedOpticalCount;

		public int SkippedOpticalCount
		{
			get
			{
				return skippedOpticalCount;
			}
			set
			{
				Set(ref skippedOpticalCount, value, "SkippedOpticalCount");
			}
		}

		int missedOpticalCount;

		public int MissedOpticalCount
		{
			get
			{
				return missedOpticalCount;
			}
			set
			{
				Set(ref missedOpticalCount, value, "MissedOpticalCount");
			}
		}

		int totalAAMRCount;

		public int TotalAAMRCount
		{
			get
			{
				return totalAAMRCount;
			}
			set
			{
				Set(ref totalAAMRCount, value, "TotalAAMRCount");
			}
		}

		/// <summary>
		/// Backed by totalAAMRReadCount, declared with the other AAMR counters near the top of the
		/// class, while the notification name matches this property.
		/// </summary>
		public int AAMRReadCount
		{
			get
			{
				return totalAAMRReadCount;
			}
			set
			{
				Set(ref totalAAMRReadCount, value, "AAMRReadCount");
			}
		}

		public int SkippedAAMRCount
		{
			get
			{
				return skippedAAMRCount;
			}
			set
			{
				Set(ref skippedAAMRCount, value, "SkippedAAMRCount");
			}
		}

		public int MissedAAMRCount
		{
			get
			{
				return missedAAMRCount;
			}
			set
			{
				Set(ref missedAAMRCount, value, "MissedAAMRCount");
			}
		}

		int readAdvancedCount;

		int totalAdvancedCount;
		public int TotalAdvancedCount
		{
			get
			{
				return totalAdvancedCount;
			}
			set
			{
				Set(ref totalAdvancedCount, value, "TotalAdvancedCount");
			}
		}

		int advancedReadCount;
		public int AdvancedReadCount
		{
			get
			{
				return advancedReadCount;
			}
			set
			{
				Set(ref advancedReadCount, value, "AdvancedReadCount");
			}
		}

		int skippedAdvancedCount;
		public int SkippedAdvancedCount
		{
			get
			{
				return skippedAdvancedCount;
			}
			set
			{
				Set(ref skippedAdvancedCount, value, "SkippedAdvancedCount");
			}
		}

		int missedAdvancedCount;
		public int MissedAdvancedCount
		{
			get
			{
				return missedAdvancedCount;
			}
			set
			{
				Set(ref missedAdvancedCount, value, "MissedAdvancedCount");
			}
		}

		int totalExtendedCount;
		public int TotalExtendedCount
		{
			get
			{
				return totalExtendedCount;
			}
			set
			{
				Set(ref totalExtendedCount, value, "TotalExtendedCount");
			}
		}

		int extendedReadCount;
		public int ExtendedReadCount
		{
			get
			{
				return extendedReadCount;
			}
			set
			{
				Set(ref extendedReadCount, value, "ExtendedReadCount");
			}
		}

		/// <summary>
		/// Backed by skippedExtendedCount, declared near the top of the class rather than beside
		/// this property.
		/// </summary>
		public int SkippedExtendedCount
		{
			get
			{
				return skippedExtendedCount;
			}
			set
			{
				Set(ref skippedExtendedCount, value, "SkippedExtendedCount");
			}
		}

		public int MissedExtendedCount
		{
			get
			{
				return missedExtendedCount;
			}
			set
			{
				Set(ref missedExtendedCount, value, "MissedExtendedCount");
			}
		}

		int totalPromptedCount;
		public int TotalPromptedCount
		{
			get
			{
				return totalPromptedCount;
			}
			set
			{
				Set(ref totalPromptedCount, value, "TotalPromptedCount");
			}
		}

		/// <summary>
		/// Backed by readPromptedCount, declared near the top of the class; the notification name
		/// is still PromptedReadCount.
		/// </summary>
		public int PromptedReadCount
		{
			get
			{
				return readPromptedCount;
			}
			set
			{
				Set(ref readPromptedCount, value, "PromptedReadCount");
			}
		}

		public int SkippedPromptedCount
		{
			get
			{
				return skippedPromptedCount;
			}
			set
			{
				Set(ref skippedPromptedCount, value, "SkippedPromptedCount");
			}
		}

		public int MissedPromptedCount
		{
			get
			{
				return missedPromptedCount;
			}
			set
			{
				Set(ref missedPromptedCount, value, "MissedPromptedCount");
			}
		}

		string m_RouteDeletedByUser;

		public string RouteDeletedByUser
		{
			get
			{
				return m_RouteDeletedByUser;
			}
			set
			{
				Set(ref m_RouteDeletedByUser, value, "RouteDeletedByUser");
			}
		}

		/// <summary>
		/// we concatenate UserValue and DateTime for easy viewing in the list, used only for deleted route display
		/// </summary>
		/// 
		public string DeletedByInfo
		{
			get
			{
				//at sign is added so that OriginalFolder metadata doesn't get corrupted
				char[] delimiterChars = { '@' };

				// RouteDeletedByUser must be non-null or Split throws. Text without an at sign is
				// kept whole; otherwise only the part before the first one is used. For example,
				// "abc@def" gives "abc", then a space and the culture-formatted deletion time.
				string[] username = RouteDeletedByUser.Split(delimiterChars);

				return username[0] + " " + RouteDeletedDateTime.ToString();
			}
		}

		public string DeleteMethod
		{
			get
			{
				// AutomaticByComms maps to "Sync", ManualByUser to "Manual", and any other
				// RouteDeleteType value to empty text.
				if (IsRouteDeleted == RouteDeleteType.AutomaticByComms)
				{
					return "Sync";
				}
				if (IsRouteDeleted == RouteDeleteType.ManualByUser)
				{
					return "Manual";
				}
				return "";
			}
		}

		/// <summary>
		/// Concatenation of DateTime used for a screen which displays DateTime of deleted route in separate, 
		/// more streamlined way
		/// </summary>
		public string DeletedOnInfo
		{
			get
			{
				// Uses the current culture's default date and time format, so an unset time shows
				// DateTime.MinValue.
				return RouteDeletedDateTime.ToString();
			}
		}

	}
}
