using Galrivan.Mobile.Common.Interfaces;
using Newtonsoft.Json;
using SQLite;
using System;

namespace Galrivan.Mobile.Common.Data
{
    /// <summary>
    /// Holds data about a DemandResult. This is also a Two Way Request
    /// </summary>
    public class DemandResult : AzureTableEntityBase, ITwoWayRequest, IRouteTableExtended
    {
        /// <summary>
        /// The m_ route identifier
        /// </summary>
        private string m_RouteId;

        /// <summary>
        /// The m_meter session identifier
        /// </summary>
        private string m_meterSessionId;

        /// <summary>
        /// The m_meter session advamrid
        /// </summary>
        private string m_meterSessionAdvAMRId;

        /// <summary>
        /// The m_ request type
        /// </summary>
        private int m_RequestType;

        /// <summary>
        /// The m_ command status
        /// </summary>
        private int m_CommandStatus;

        /// <summary>
        /// The m_ read status
        /// </summary>
        private int m_ReadStatus;

        /// <summary>
        /// The m_ request received date time ticks
        /// </summary>
        private string m_RequestReceivedDateTimeTicks;

        /// <summary>
        /// The m_ reset demand date time ticks
        /// </summary>
        private string m_ResetDemandDateTimeTicks;

        /// <summary>
        /// The m_ previous reset demand date time ticks
        /// </summary>
        private string m_PreviousResetDemandDateTimeTicks;

        /// <summary>
        /// The m_ peak demand read
        /// </summary>
        private long? m_PeakDemandRead;

        /// <summary>
        /// The m_ peak demand date time ticks
        /// </summary>
        private string m_PeakDemandDateTimeTicks;

        /// <summary>
        /// The m_ cumulative demand read
        /// </summary>
        private long? m_CumulativeDemandRead;

        /// <summary>
        /// The m_ continuous cum demand read
        /// </summary>
        private long? m_ContinuousCumDemandRead;

        /// <summary>
        /// The m_ device date time ticks
        /// </summary>
        private string m_DeviceDateTimeTicks;

        /// <summary>
        /// The m_ error information
        /// </summary>
        private string m_ErrorInformation;

        /// <summary>
        /// The m_ endpoint type
        /// </summary>
        private byte m_EndpointType;

        /// <summary>
        /// The m_ endpoint sub type
        /// </summary>
        private byte m_EndpointSubType;

        /// <summary>
        /// The m_ endpoint base type
        /// </summary>
        private byte m_EndpointBaseType;

        /// <summary>
        /// The m_ device class
        /// </summary>
        private int m_DeviceClass;

        /// <summary>
        /// The m_ demand reset count
        /// </summary>
        private int m_DemandResetCount;

        /// <summary>
        /// The m_ raw packet data
        /// </summary>
        private byte[] m_RawPacketData;

        /// <summary>
        /// The m_ updated at TFT
        /// </summary>
        private string m_UpdatedAtTicksForTransport;

        /// <summary>
        /// Gets or sets the route identifier.
        /// </summary>
        /// <value>
        /// The route identifier.
        /// </value>
        [Indexed(Unique = false)]
        public string RouteId
        {
            get
            {
                return m_RouteId;
            }
            set
            {
                // Indexed without uniqueness because many results share one route.
                Set<string>(ref m_RouteId, value, "RouteId");
            }
        }

        /// <summary>
        /// The session identifier that points to a MeterSession collection in DataCollectorData
        /// </summary>
        /// <value>
        /// The meter session identifier.
        /// </value>
        [Indexed(Unique = false)]
        public string MeterSessionId
        {
            get
            {
                return m_meterSessionId;
            }
            set
            {
                // Non-unique index, so several results can point to the same session.
                Set<string>(ref m_meterSessionId, value, "MeterSessionId");
            }
        }

        /// <summary>
        /// The session identifier that points to a MeterSession collection in DataCollectorAdvAMR
        /// </summary>
        /// <value>
        /// The meter session adv amr identifier.
        /// </value>
        [Indexed(Unique = false)]
        public string MeterSessionAdvAMRId
        {
            get
            {
                return m_meterSessionAdvAMRId;
            }
            set
            {
                Set<string>(ref m_meterSessionAdvAMRId, value, "MeterSessionAdvAMRId");
            }
        }

        /// <summary>Gets or sets the type of the request.</summary>
        /// <value>The type of the request.</value>
        public int RequestType
        {
            get
            {
                return m_RequestType;
            }
            set
            {
                Set<int>(ref m_RequestType, value, "RequestType");
            }
        }

        /// <summary>Gets or sets the command status.</summary>
        /// <value>The command status.</value>
        public int CommandStatus
        {
            get
            {
                return m_CommandStatus;
            }
            set
            {
                Set<int>(ref m_CommandStatus, value, "CommandStatus");
            }
        }

        /// <summary>Gets or sets the read status.</summary>
        /// <value>The read status.</value>
        public int ReadStatus
        {
            get
            {
                return m_ReadStatus;
            }
            set
            {
                Set<int>(ref m_ReadStatus, value, "ReadStatus");
            }
        }

        /// <summary>
        /// Gets the request received date time in UTC.
        /// </summary>
        /// <value>
        /// The request received date time.
        /// </value>
        [Ignore]
        public DateTime? RequestReceivedDateTimeUTC
        {
            // Ignored by SQLite; only the tick string is stored, and this value is derived from it
            // each time it is read.
            get { return TickStringToDateTime(RequestReceivedDateTimeTicks); }
            set
            {
                // Assigning null leaves the stored ticks unchanged, so this setter cannot clear a
                // date.
                if (value != null)
                {
                    // Ticks are stored as a decimal string, for example 2000-01-01 becomes
                    // "630822816000000000"; the DateTime Kind is not kept.
                    RequestReceivedDateTimeTicks = ((DateTime)value).Ticks.ToString();
                }
            }
        }

        /// <summary>
        /// Gets or sets the request received date time ticks.
        /// </summary>
        /// <value>
        /// The request received date time ticks.
        /// </value>
        public string RequestReceivedDateTimeTicks
        {
            get
            {
                return m_RequestReceivedDateTimeTicks;
            }
            set
            {
                Set<string>(ref m_RequestReceivedDateTimeTicks, value, "RequestReceivedDateTimeTicks");
            }
        }

        /// <summary>
        /// Gets or sets the reset demand date time UTC.
        /// </summary>
        /// <value>
        /// The reset demand date time UTC.
        /// </value>
        [Ignore]
        public DateTime? ResetDemandDateTimeUTC
        {
            // Read from the stored tick string; a missing string gives whatever
            // TickStringToDateTime returns for it.
            get { return TickStringToDateTime(ResetDemandDateTimeTicks); }
            set
            {
                if (value != null)
                {
                    // Null is ignored here as well, so the previous reset ticks survive a null
                    // assignment.
                    ResetDemandDateTimeTicks = ((DateTime)value).Ticks.ToString();
                }
            }
        }

        /// <summary>
        /// Gets or sets the reset demand date time ticks.
        /// </summary>
        /// <value>
        /// The reset demand date time ticks.
        /// </value>
        public string ResetDemandDateTimeTicks
        {
            get
            {
                return m_ResetDemandDateTimeTicks;
            }
            set
            {
                Set<string>(ref m_ResetDemandDateTimeTicks, value, "ResetDemandDateTimeTicks");
            }
        }

        /// <summary>
        /// Gets or sets the date time of the previous demand reset.
        /// </summary>
        /// <value>
        /// The date time of the previous demand reset.
        /// </value>
        [Ignore]
        public DateTime? PreviousResetDemandDateTimeUTC
        {
            get { return TickStringToDateTime(PreviousResetDemandDateTimeTicks); }
            set
            {
                if (value != null)
                {
                    // Same tick-string storage as the other dates, without Kind or offset.
                    PreviousResetDemandDateTimeTicks = ((DateTime)value).Ticks.ToString();
                }
            }
        }

        /// <summary>
        /// Gets or sets the date time, in ticks, of the previous demand reset.
        /// </summary>
        /// <value>
        /// The previous reset demand date time ticks.
        /// </value>
        public string PreviousResetDemandDateTimeTicks
        {
            get
            {
                return m_PreviousResetDemandDateTimeTicks;
            }
            set
            {
                Set<string>(ref m_PreviousResetDemandDateTimeTicks, value, "PreviousResetDemandDateTimeTicks");
            }
        }

        /// <summary>
        /// Gets or sets the peak demand read.
        /// </summary>
        /// <value>
        /// The peak demand read.
        /// </value>
        public long? PeakDemandRead
        {
            get
            {
                return m_PeakDemandRead;
            }
            set
            {
                // Null is a separate state from zero, so an absent reading is not a reading of
                // zero.
                Set<long?>(ref m_PeakDemandRead, value, "PeakDemandRead");
            }
        }

        /// <summary>
        /// Gets or sets the peak demand date time in UTC.
        /// </summary>
        /// <value>
        /// The peak demand date time in UTC.
        /// </value>
        [Ignore]
        public DateTime? PeakDemandDateTimeUTC
        {
            get { return TickStringToDateTime(PeakDemandDateTimeTicks); }
            set
            {
                if (value != null)
                {
                    // Peak time is stored separately from the peak value, so the two can be
                    // updated independently.
                    PeakDemandDateTimeTicks = ((DateTime)value).Ticks.ToString();
                }
            }
        }

        /// <summary>
        /// Gets or sets the peak demand date time ticks.
        /// </summary>
        /// <value>
        /// The peak demand date time ticks.
        /// </value>
        public string PeakDemandDateTimeTicks
        {
            get
            {
                return m_PeakDemandDateTimeTicks;
            }
            set
            {
                Set<string>(ref m_PeakDemandDateTimeTicks, value, "PeakDemandDateTimeTicks");
            }
        }

        /// <summary>
        /// Gets or sets the cumulative demand read.
        /// </summary>
        /// <value>
        /// The cumulative demand read.
        /// </value>
        public long? CumulativeDemandRead
        {
            get
            {
                return m_CumulativeDemandRead;
            }
            set
            {
                Set<long?>(ref m_CumulativeDemandRead, value, "CumulativeDemandRead");
            }
        }

        /// <summary>
        /// Gets or sets the continuous cum demand read.
        /// </summary>
        /// <value>
        /// The continuous cum demand read.
        /// </value>
        public long? ContinuousCumDemandRead
        {
            get
            {
                return m_ContinuousCumDemandRead;
            }
            set
            {
                Set<long?>(ref m_ContinuousCumDemandRead, value, "ContinuousCumDemandRead");
            }
        }

        /// <summary>
        /// Gets the device date time UTC.
        /// </summary>
        /// <value>
        /// The device date time UTC.
        /// </value>
        [Ignore]
        public DateTime? DeviceDateTimeUTC
        {
            get { return TickStringToDateTime(DeviceDateTimeTicks); }
            set
            {
                if (value != null)
                {
                    // Device time is kept apart from the request time, so the two clocks can be
                    // compared.
                    DeviceDateTimeTicks = ((DateTime)value).Ticks.ToString();
                }
            }
        }

        /// <summary>
        /// Gets or sets the device date time TICKS.
        /// </summary>
        /// <value>
        /// The device date time TICKS.
        /// </value>
        public string DeviceDateTimeTicks
        {
            get
            {
                return m_DeviceDateTimeTicks;
            }
            set
            {
                Set<string>(ref m_DeviceDateTimeTicks, value, "DeviceDateTimeTicks");
            }
        }

        /// <summary>
        /// Gets or sets the error information.
        /// </summary>
        /// <value>
        /// The error information.
        /// </value>
        public string ErrorInformation
        {
            get
            {
                return m_ErrorInformation;
            }
            set
            {
                Set<string>(ref m_ErrorInformation, value, "ErrorInformation");
            }
        }

        /// <summary>
        /// Gets or sets the type of the endpoint.
        /// </summary>
        /// <value>
        /// The type of the endpoint.
        /// </value>
        public byte EndpointType
        {
            get
            {
                return m_EndpointType;
            }
            set
            {
                Set<byte>(ref m_EndpointType, value, "EndpointType");
            }
        }

        /// <summary>
        /// Gets or sets the type of the endpoint sub.
        /// </summary>
        /// <value>
        /// The type of the endpoint sub.
        /// </value>
        public byte EndpointSubType
        {
            get
            {
                return m_EndpointSubType;
            }
            set
            {
                Set<byte>(ref m_EndpointSubType, value, "EndpointSubType");
            }
        }

        /// <summary>
        /// Gets or sets the type of the endpoint base.
        /// </summary>
        /// <value>
        /// The type of the endpoint base.
        /// </value>
        public byte EndpointBaseType
        {
            get
            {
                return m_EndpointBaseType;
            }
            set
            {
                Set<byte>(ref m_EndpointBaseType, value, "EndpointBaseType");
            }
        }

        /// <summary>
        /// Gets or sets the device class.
        /// </summary>
        /// <value>
        /// The device class.
        /// </value>
        public int DeviceClass
        {
            get
            {
                return m_DeviceClass;
            }
            set
            {
                Set<int>(ref m_DeviceClass, value, "DeviceClass");
            }
        }

        /// <summary>
        /// Gets or sets a count of the quantity of demand resets.
        /// </summary>
        /// <value>
        /// The count of the quantity of demand resets.
        /// </value>
        public int DemandResetCount
        {
            get
            {
                return m_DemandResetCount;
            }
            set
            {
                Set<int>(ref m_DemandResetCount, value, "DemandResetCount");
            }
        }

        /// <summary>
        /// Gets or sets the raw packet data.
        /// </summary>
        /// <value>
        /// The raw packet data.
        /// </value>
        public byte[] RawPacketData
        {
            get
            {
                return m_RawPacketData;
            }
            set
            {
                // The array reference is stored, so later changes to the caller's array also
                // change this record.
                Set<byte[]>(ref m_RawPacketData, value, "RawPacketData");
            }
        }

        /// <summary>
        /// Gets or sets the updated at TFT.
        /// </summary>
        /// <value>
        /// The updated at TFT.
        /// </value>
        [Ignore]
        public string UpdatedAtTicksForTransport
        {
            // Marked Ignore and set without change notification, so it is neither stored locally
            // nor raises events.
            get { return m_UpdatedAtTicksForTransport; }
            set
            {
                m_UpdatedAtTicksForTransport = value;
            }
        }
    }
}
