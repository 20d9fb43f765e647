/*
 * Describes a meter endpoint as a SQLite row through AzureTableEntityBase. The row holds its id,
 * category, type, estimated and assigned coordinates as strings, address, comments and state.
 * Radio reads are held in the LostMeterReads collection, which SQLite skips and which is filled in
 * memory. CountRadioHeard, LastHeard and Reading are all derived from that collection. IsHeardNow
 * drives BackgroundColor for a list row, and the double Latitude, Longitude and Altitude are kept
 * only in memory.
 */
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Radio.SRead;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Galrivan.Mobile.Common.Enumerations;

namespace Galrivan.Mobile.Common.Data
{
    public class LostMeter : AzureTableEntityBase, IGPSCaptureObject
    {
        private uint m_EndpointId;
        [SQLite.Indexed]
        public uint EndpointId
        {
            get { return m_EndpointId; }
            set { Set(ref m_EndpointId, value); }
        }

        private Galrivan.Mobile.Common.Enumerations.MeterCategoryType m_MeterCategory;
        [SQLite.Indexed]
        public Galrivan.Mobile.Common.Enumerations.MeterCategoryType MeterCategory
        {
            get { return m_MeterCategory; }
            set { Set(ref m_MeterCategory, value); }
        }

        /// <summary>
        /// SQLite skips this enum view, and its value lives in TypeOfEndpointDB as an int. Setting
        /// an enum member whose value is 2 stores 2, and reading casts that int back.
        /// </summary>
        [SQLite.Ignore]
        public EndpointType TypeOfEndpoint
        {
            get { return (EndpointType)TypeOfEndpointDB; }
            set { TypeOfEndpointDB = (int)value; }
        }

        private int m_TypeOfEndpointDB;
        public int TypeOfEndpointDB
        {
            get { return m_TypeOfEndpointDB; }
            set { Set(ref m_TypeOfEndpointDB, value); }
        }

        private string m_EndpointTypeName;
        public string EndpointTypeName
        {
            get { return m_EndpointTypeName; }
            set { Set(ref m_EndpointTypeName, value); }
        }

        private string m_EstimatedLatitude;
        /// <summary>
        /// Inner variable for latitude
        /// </summary>
        public string EstimatedLatitude
        {
            get { return m_EstimatedLatitude; }
            set { Set(ref m_EstimatedLatitude, value); }
        }

        private string m_EstimatedLongitude;
        /// <summary>
        /// Inner variable for longitude
        /// </summary>
        public string EstimatedLongitude
        {
            get { return m_EstimatedLongitude; }
            set { Set(ref m_EstimatedLongitude, value); }
        }

        private string m_AssignedLatitude;
        /// <summary>
        /// Inner variable for latitude
        /// </summary>
        public string AssignedLatitude
        {
            get { return m_AssignedLatitude; }
            set { Set(ref m_AssignedLatitude, value); }
        }

        private string m_AssignedLongitude;
        /// <summary>
        /// Inner variable for longitude
        /// </summary>
        public string AssignedLongitude
        {
            get { return m_AssignedLongitude; }
            set { Set(ref m_AssignedLongitude, value); }
        }

        private string m_Address;
        public string Address
        {
            get { return m_Address; }
            set { Set(ref m_Address, value); }
        }

        private string m_Comments;
        public string Comments
        {
            get { return m_Comments; }
            set { Set(ref m_Comments, value); }
        }

        private LostMeterState m_State;
        public LostMeterState State
        {
            get { return m_State; }
            set { Set(ref m_State, value); }
        }

        /// <summary>
        /// How many times the radio has been heard.
        /// </summary>
        [SQLite.Ignore]
        public int CountRadioHeard
        {
            // Counts only the reads currently held in LostMeterReads, not rows in the database.
            get { return LostMeterReads.Count; }
        }

        private DateTimeOffset? m_lastHeard;
        /// <summary>
        /// The last time the radio heard.
        /// </summary>
        [SQLite.Ignore]
        public DateTimeOffset? LastHeard
        {
            get
            {
                // Computed once and then cached, so reads added after the first get do not change
                // it until a new value is set. With no reads it caches DateTimeOffset.MinValue
                // rather than null.
                if (!m_lastHeard.HasValue)
                {
                    if (LostMeterReads.Count > 0)
                    {
                        // Descending order puts null ReadDateTime values last, so t[0] is the
                        // newest dated read. If every read is undated the result is null, and the
                        // next get computes it again.
                        var t = LostMeterReads.OrderByDescending(x => x.ReadDateTime).ToList();
                        m_lastHeard = t[0].ReadDateTime;
                    }
                    else
                    {
                        m_lastHeard = DateTimeOffset.MinValue;
                    }
                }

                return m_lastHeard;
            }
            set { Set(ref m_lastHeard, value); }
        }

        /// <summary>
        /// What was the Raw Reading?
        /// </summary>
        [SQLite.Ignore]
        public string Reading
        {
            get
            {
                // Not cached, unlike LastHeard. Each get sorts the reads again and returns the
                // newest one's RawRead, or an empty string when there are none.
                if (LostMeterReads.Count > 0)
                {
                    var t = LostMeterReads.OrderByDescending(x => x.ReadDateTime).ToList();
                    return t[0].RawRead;
                }
                else
                {
                    return "";
                }
            }
        }

        private ObservableCollection<LostMeterRead> m_LostMeterReads;

        [SQLite.Ignore]
        public ObservableCollection<LostMeterRead> LostMeterReads
        {
            get
            {
                // Created on first access and never replaced, since there is no setter. The
                // collection changes only by adding or removing items on this same instance.
                if (m_LostMeterReads == null)
                {
                    m_LostMeterReads = new ObservableCollection<LostMeterRead>();
                }//end if null

                return m_LostMeterReads;
            }//get
        }//end LostMeterReads

        private bool m_IsHeardNow;
        /// <summary>
        /// Not stored. Heard by the radio while the endpoint tracking page shows it; its row is
        /// marked.
        /// </summary>
        [SQLite.Ignore]
        public bool IsHeardNow
        {
            get { return m_IsHeardNow; }
            set
            {
                // BackgroundColor depends on this flag, so its change is announced only when Set
                // returns true.
                if (Set(ref m_IsHeardNow, value))
                {
                    RaisePropertyChanged(nameof(BackgroundColor));
                }
            }
        }

        /// <summary>
        /// The row's colour: a meter heard now stands out.
        /// </summary>
        [SQLite.Ignore]
        public Xamarin.Forms.Color BackgroundColor
        {
            get { return IsHeardNow ? Xamarin.Forms.Color.LightGreen : Xamarin.Forms.Color.Default; }
        }

        private double? m_Altitude;
        /// <summary>
        /// The double coordinates are not SQLite columns; only the string estimated and assigned
        /// coordinates are stored.
        /// </summary>
        [SQLite.Ignore]
        public double? Altitude
        {
            get { return m_Altitude; }
            set { Set(ref m_Altitude, value); }
        }

        private double m_Latitude;
        [SQLite.Ignore]
        public double Latitude
        {
            get { return m_Latitude; }
            set { Set(ref m_Latitude, value); }
        }

        private double m_Longitude;
        [SQLite.Ignore]
        public double Longitude
        {
            get { return m_Longitude; }
            set { Set(ref m_Longitude, value); }
        }
    }//LostMeter
}//namespace Galrivan.Mobile.Common.Data
