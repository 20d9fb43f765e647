/*
 * Stores a snapshot of a route as its own SQLite-mapped row: its identity, schedule, completion
 * fraction, deletion details and two holding file names. Unlike Route, PercentComplete is a stored
 * value rather than one computed from session counts, and DisplayRouteIdFileId is worked out on
 * every read instead of being cached. Members marked Ignore are display helpers kept out of the
 * table. Refresh announces the two of them that lists bind to for selection and text size.
 */
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Interfaces;
using SQLite;
using System;

namespace Galrivan.Mobile.Common.Data
{
	public class RouteBackupInfo : AzureTableEntityBase
	{
		private string m_RouteId;
		private string m_DisplayId;
		private string m_FileId;
		private DateTime m_ScheduledReadDate;
		private RouteDeleteType m_isRouteDeleted;
		private float m_PercentComplete;
		private string m_RouteDeletedByUser;
		/// <summary>
		/// Starts at DateTime.MinValue until a deletion time is set; DeletedOnInfo prints it as it
		/// stands.
		/// </summary>
		private DateTime m_RouteDeletedDateTime = DateTime.MinValue;
		private string m_HoldingLPDFileName;
		private string m_HoldingFileName;
		private Boolean m_IsSelected = false;

		/// <summary>
		/// Indexed gives this column a SQLite index, and MaxLength limits it to 36 characters.
		/// </summary>
		[MaxLength(36), Indexed()]
		public string RouteId
		{
			get
			{
				return m_RouteId;
			}
			set
			{
				Set<String>(ref m_RouteId, value, "RouteId");
			}
		}

		/// <summary>
		/// Comparisons on this column ignore case, as with Route's DisplayId.
		/// </summary>
		[Collation("nocase")]
		public string RouteDisplayId
		{
			get
			{
				return m_DisplayId;
			}
			set
			{
				Set<String>(ref m_DisplayId, value, "RouteDisplayId");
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

		/// <summary>
		/// Kept as assigned rather than derived; TextSizePercent compares it with exactly 1.
		/// </summary>
		public float PercentComplete
		{
			get
			{
				return m_PercentComplete;
			}
			set
			{
				Set(ref m_PercentComplete, value, "PercentComplete");
			}
		}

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

		public string HoldingLPDFileName
		{
			get
			{
				return m_HoldingLPDFileName;
			}
			set
			{
				Set(ref m_HoldingLPDFileName, value, "HoldingLPDFileName");
			}
		}

		public string HoldingFileName
		{
			get
			{
				return m_HoldingFileName;
			}
			set
			{
				Set(ref m_HoldingFileName, value, "HoldingFileName");
			}
		}

		[Ignore()]
		public bool IsSelected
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

		/// <summary>
		/// Only raises IsSelected and TextSizePercent; nothing is recalculated here.
		/// </summary>
		public void Refresh()
		{
			//Notify subscribers
			RaisePropertyChanged("IsSelected");
			RaisePropertyChanged("TextSizePercent");
		}

		[Ignore()]
		public string ScheduledReadDateNoTime
		{
			get
			{
				return m_ScheduledReadDate.ToShortDateString();
			}
		}

		[Ignore()]
		public float TextSizePercent
		{
			get
			{
				// Only a stored value of exactly 1 gives 65; anything else, including values above
				// 1, gives 75.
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

		[Ignore()]
		public string DeletedByInfo
		{
			get
			{
				//at sign is added so that OriginalFolder metadata doesn't get corrupted
				char[] delimiterChars = { '@' };

				// RouteDeletedByUser must be non-null or Split throws. Only the text before the
				// first at sign is returned, with no deletion time appended, unlike Route's
				// version.
				string[] username = RouteDeletedByUser.Split(delimiterChars);

				return username[0];
			}
		}

		[Ignore()]
		public string DeleteMethod
		{
			get
			{
				// Same mapping as Route: AutomaticByComms gives "Sync", ManualByUser gives
				// "Manual", and anything else gives empty text.
				if (IsRouteDeleted == RouteDeleteType.AutomaticByComms)
				{
					return "Sync";
				}
				else if (IsRouteDeleted == RouteDeleteType.ManualByUser)
				{
					return "Manual";
				}
				else
				{
					return "";
				}
			}
		}

		[Ignore()]
		public string DeletedOnInfo
		{
			get
			{
				return RouteDeletedDateTime.ToString();
			}
		}

		[Ignore()]
		public string DisplayRouteIdFileId
		{
			get
			{
				// Worked out on each read, so it follows RouteDisplayId and FileId at once; a null
				// part adds empty text.
				return RouteDisplayId + FileId;
			}
		}
	}
}
