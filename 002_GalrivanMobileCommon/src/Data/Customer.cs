/*
 * Stores one customer on a route, with indexed route and sequence columns and case-insensitive
 * name, address and account columns for searching. The object also answers questions about its
 * meters, which it loads once from m_Repository by its own Id and then caches. HasMessages checks
 * the customer's own message fields first and then asks each meter; CanSkipCustomer and
 * IsProcessed scan the cached meters and their sessions. m_Repository must be assigned before any
 * of these run, because each one reads CustomerMeters.
 */
#region Namespace declarations

using System;
using System.Collections.Generic;
using GalaSoft.MvvmLight;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Common.Interfaces;
using SQLite;
using Newtonsoft.Json;
using System.Linq;

#endregion

namespace Galrivan.Mobile.Common.Data
{
    public class Customer : AzureTableEntityBase, IRouteTable
    {
        private string m_routeId;

        private string m_fullName;

        private string m_fullAddress;

        private int m_sequenceNumber;

        private NewServiceType m_NewServiceType;

        private string m_Message;

        private bool m_MessageBeep;

        private bool m_MessageVibrate;

        private DisplayIndicator m_messageDisplayIndicator;

        private String m_AccountNumber;

        private string m_ContactInformation;

        private string m_UtilityCustomData;

        private string m_LocationInformation;
        
        private string m_ChangedCustomerMessage;

        private string m_ChangeMessageDisplayIndicator;

        private bool m_ChangedCustomerBeep;

        private bool m_ChangedCustomerVibrate;

        private bool m_IsCustomerDataChanged;

        private string m_UpdatedAtTicksForTransport;

        private string m_UtilityData1;

        private string m_UtilityData2;

        private string m_UtilityData3;

        [JsonIgnore]
        private bool m_ProcessedOpticalIntervalDataRead;

        /// <summary>
        /// Non-unique index, since many customers share one route and rows are looked up by it.
        /// </summary>
        [Indexed(Unique = false)]
        public String RouteId
        {
            get
            {
                return m_routeId;
            }
            set
            {
                Set(ref m_routeId, value);
            }
        }

        /// <summary>
        /// The nocase collation makes SQLite equality and ordering on this column ignore ASCII
        /// letter case, so "smith" matches "Smith".
        /// </summary>
        [Collation("nocase")]
        public String FullName
        {
            get
            {
                return m_fullName;
            }
            set
            {
                Set(ref m_fullName, value);
            }
        }

        [Collation("nocase")]
        public String FullAddress
        {
            get
            {
                return m_fullAddress;
            }
            set
            {
                Set(ref m_fullAddress, value);
            }
        }

        /// <summary>
        /// Indexed, but not unique, so two customers may carry the same sequence number.
        /// </summary>
        [Indexed(Unique = false)]
        public int SequenceNumber
        {
            get
            {
                return m_sequenceNumber;
            }
            set
            {
                Set(ref m_sequenceNumber, value);
            }
        }

        /// <summary>
        /// These two plain auto-properties do not go through the Set helper that the neighbouring
        /// properties use.
        /// </summary>
        public int SequenceWithinWork { get; set; }

        public int GalrivanSequenceNumber { get; set; }

        public NewServiceType NewServiceType
        {
            get
            {
                return m_NewServiceType;
            }
            set
            {
                Set(ref m_NewServiceType, value);
            }
        }

        public string Message
        {
            get
            {
                return m_Message;
            }

            set
            {
                Set(ref m_Message, value);
            }
        }

        public bool MessageBeep
        {
            get
            {
                return m_MessageBeep;
            }

            set
            {
                Set(ref m_MessageBeep, value);
            }
        }

        public bool MessageVibrate
        {
            get
            {
                return m_MessageVibrate;
            }

            set
            {
                Set(ref m_MessageVibrate, value);
            }
        }


        public DisplayIndicator MessageDisplayIndicator
        {
            get
            {
                return m_messageDisplayIndicator;
            }
            set
            {
                Set(ref m_messageDisplayIndicator, value);
            }
        }

        [Collation("nocase")]
        public String AccountNumber
        {
            get
            {
                return m_AccountNumber;
            }

            set
            {
                Set(ref m_AccountNumber, value);
            }
        }

        public string ContactInformation
        {
            get
            {
                return m_ContactInformation;
            }

            set
            {
                Set(ref m_ContactInformation, value);
            }
        }

        public string UtilityCustomData
        {
            get
            {
                return m_UtilityCustomData;
            }

            set
            {
                Set(ref m_UtilityCustomData, value);
            }
        }

        public string LocationInformation
        {
            get
            {
                return m_LocationInformation;
            }

            set
            {
                Set(ref m_LocationInformation, value);
            }
        }


        /// <summary>
        /// HasMessages never looks at these changed-customer fields, and
        /// ChangedMessageDisplayIndicator is text rather than a DisplayIndicator.
        /// </summary>
        public string ChangedCustomerMessage
        {
            get { return m_ChangedCustomerMessage; }

            set
            {
                Set(ref m_ChangedCustomerMessage, value);
            }
        }

        public string ChangedMessageDisplayIndicator
        {
            get { return m_ChangeMessageDisplayIndicator; }

            set
            {
                Set(ref m_ChangeMessageDisplayIndicator, value);
            }
        }

        public bool ChangedCustomerBeep
        {
            get { return m_ChangedCustomerBeep; }

            set
            {
                Set(ref m_ChangedCustomerBeep, value);
            }
        }

        public bool ChangedCustomerVibrate
        {
            get { return m_ChangedCustomerVibrate; }

            set
            {
                Set(ref m_ChangedCustomerVibrate, value);
            }
        }

        public bool IsCustomerDataChanged
        {
            get { return m_IsCustomerDataChanged; }
            set
            {
                Set(ref m_IsCustomerDataChanged, value);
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
                m_UpdatedAtTicksForTransport = value;
            }
        }


        /// <summary>
        /// [Ignore] leaves these out of the SQLite table, so their values do not survive a reload
        /// from storage, though JSON serialization still includes them.
        /// </summary>
        [Ignore]
        public string UtilityData1
        {
            get { return m_UtilityData1; }
            set { Set(ref m_UtilityData1, value); }
        }

        [Ignore]
        public string UtilityData2
        {
            get { return m_UtilityData2; }
            set { Set(ref m_UtilityData2, value); }
        }

        [Ignore]
        public string UtilityData3
        {
            get { return m_UtilityData3; }
            set { Set(ref m_UtilityData3, value); }
        }

        public bool ProcessedOpticalIntervalDataRead
        {
            get { return m_ProcessedOpticalIntervalDataRead; }
            set
            {
                Set(ref m_ProcessedOpticalIntervalDataRead, value);
            }
        }

        /// <summary>
        /// Returns at the first source that reports a message: the display indicator, then the
        /// message text, then each meter in turn.
        /// </summary>
        public bool HasMessages()
        {
            bool haveMessages = false;

            // Any indicator other than NoMessage counts, even when Message is null.
            if (MessageDisplayIndicator != DisplayIndicator.NoMessage)
            {
                haveMessages = true;
            }

            if (!haveMessages)
            {
                // Only null and "" count as empty, so a message of "  " is still reported as
                // present.
                haveMessages = (Message != null && Message != string.Empty);
            }

            if (!haveMessages)
            {
                // Reading CustomerMeters here may trigger the repository load on the first call.
                if (CustomerMeters != null)
                {
                    foreach (var meter in CustomerMeters)
                    {
                        if(meter.HasMessages())
                        {
                            haveMessages = true;
                            break;
                        }
                    }
                }
                else
                {
                    haveMessages = false;
                }
            }

            return haveMessages;
        }

        /// <summary>
        /// Cache for CustomerMeters; once filled it is never reloaded, so meters stored afterwards
        /// are not seen by this instance.
        /// </summary>
        private List<Meter> m_Meters;

        public List<Meter> CustomerMeters
        {
            get
            {
                // Lazy load on first access.
                if (m_Meters == null)
                {
                    // Throws NullReferenceException if m_Repository has not been set.
                    m_Meters = m_Repository.GetMetersByCustomerId(this.Id);
                    if (m_Meters == null)
                    {
                        // An empty list is cached too, so a customer with no meters does not query
                        // the repository again.
                        m_Meters = new List<Meter>();
                    }
                }

                return m_Meters;
            }
        }

        /// <summary>
        /// A customer with zero or one meter is never skippable; with two or more, the customer can
        /// be skipped only when every session of every meter is marked Missed.
        /// </summary>
        public bool CanSkipCustomer()
        {
            bool canSkip = false;

            if (CustomerMeters.Count > 1)
            {
                // Example: two meters whose three sessions are all Missed gives true, and one
                // session with any other code gives false; if none of the meters has a session,
                // All over the empty sequence gives true.
                canSkip = CustomerMeters.SelectMany(meter => meter.MeterMeterSessions).All(meterSession => meterSession.ReadCode == ReadCodeType.Missed);
            }

            return canSkip;
        }

        public bool IsProcessed
        {
            get
            {
                // A customer with no meters counts as processed, because All over an empty list is
                // true.
                return CustomerMeters.All(m => m.IsProcessed);
            }
        }
    }
}
