/*
 * Turns one advanced AMR meter session request into values ready for display: request name,
 * requested and processed times, status text, channel label and two visibility flags. It wraps the
 * MeterSessionAdvancedAMR and the meter category passed to the constructor. Each getter recomputes
 * its value from that session on every read, stores it in a backing field, then returns it. Some
 * getters build on others; for example, the visibility flags read RequestedTimeStamp and
 * RequestTypeName. Only ResponseCommandType can be set, and it goes through EntityBase's Set.
 */
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Field.Common.CoreApplication.Properties;
using System.Runtime.CompilerServices;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    public class MeterSessionAAMRHelper : EntityBase
    {
        /// <summary>
        /// Expects a non-null session: the constructor stores it without checking, and nearly every
        /// getter dereferences it.
        /// </summary>
        public MeterSessionAAMRHelper(MeterSessionAdvancedAMR meterSessionAdvancedAMR, MeterCategoryType meterCategoryType)
        {
            MSAdvancedAMR = meterSessionAdvancedAMR;
            MSMeterCategoryType = meterCategoryType;
        }

        /// <summary>
        /// Kept separate from MSAdvancedAMR.ResponseCommandType. Setting this property does not
        /// change the session, and StatusStamp reads the session's value, not this one.
        /// </summary>
        private AdvancedAMRCommandIdType m_ResponseCommandType;

        private string m_RequestTypeName = string.Empty;
        private string m_RequestedTimeStamp = string.Empty;
        /// <summary>
        /// Starts true and is only ever set to false, so once a read finds the timestamp hidden,
        /// the flag stays false for the life of this instance.
        /// </summary>
        private bool m_RequestedTimeStampVisibility = true;
        private string m_StatusStamp = string.Empty;
        private string m_MeterSessionAAMRID = string.Empty;
        private string m_ProcessedTimeStamp = string.Empty;
        private string m_AllIntervalChannelType = string.Empty;
        /// <summary>
        /// Starts false and is only ever set to true, by AllIntervalChannelTypeVisibility, so once
        /// shown it stays shown.
        /// </summary>
        private bool m_AllIntervalChannelTypeVisibility = false;

        public MeterSessionAdvancedAMR MSAdvancedAMR { get; }
        public MeterCategoryType MSMeterCategoryType { get; }
        public AdvancedAMRCommandIdType ResponseCommandType
        {
            get
            {
                return m_ResponseCommandType;
            }

            set
            {
                Set(ref m_ResponseCommandType, value);
            }
        }

        public FCSDeviceClass MSFCSDeviceClass => MSAdvancedAMR.DeviceClass;

        public string RequestTypeName
        {
            get
            {
                // For disconnect/connect requests the name comes from the sub-command's enum
                // description. Every other request type uses the description of the request type
                // itself.
                if (MSAdvancedAMR.RequestType == AdvancedAMRRequestTypes.AdvAMRDisconnectConnect)
                {
                    m_RequestTypeName = EnumHelper.GetEnumDescription<AdvAMRRequestSubCommandTypes>(MSAdvancedAMR.RequestSubCommand);
                }
                else
                {
                    m_RequestTypeName = EnumHelper.GetEnumDescription<AdvancedAMRRequestTypes>(MSAdvancedAMR.RequestType);
                }

                return m_RequestTypeName;
            }
        }

        public string RequestedTimeStamp
        {
            get
            {
                // DateTime.ToString is called with no format, so the text follows the current
                // culture. A present value is returned wrapped as "(value)", and a missing one
                // gives an empty string.
                m_RequestedTimeStamp = MSAdvancedAMR.RequestedLocalDateTime.HasValue ? MSAdvancedAMR.RequestedLocalDateTime.Value.ToString() : string.Empty;

                if (m_RequestedTimeStamp != string.Empty)
                {
                    return "(" + m_RequestedTimeStamp + ")";
                }
                else
                {
                    return m_RequestedTimeStamp;
                }
            }
        }

        public bool RequestedTimeStampVisibility
        {
            get
            {
                // Hides the timestamp when no requested time exists or when the request is
                // PowerControl.
                if (RequestedTimeStamp == string.Empty || MSAdvancedAMR.RequestType == AdvancedAMRRequestTypes.PowerControl)
                {
                    m_RequestedTimeStampVisibility = false;
                }

                return m_RequestedTimeStampVisibility;
            }
        }

        public string StatusStamp
        {
            get
            {
                // The checks run in priority order. A keyed read on one of these four request
                // types shows the manual-read text even if the session also has no response or a
                // pending status.
                if ((MSAdvancedAMR.RequestType == AdvancedAMRRequestTypes.AdvAMRDisconnectConnect ||
                    MSAdvancedAMR.RequestType == AdvancedAMRRequestTypes.IntervalReadRequest ||
                    MSAdvancedAMR.RequestType == AdvancedAMRRequestTypes.TwentyDailyReads ||
                    MSAdvancedAMR.RequestType == AdvancedAMRRequestTypes.TwentyFourHourlyReads) && MSAdvancedAMR.MSReadCode == ReadCodeType.Keyed)
                {
                    m_StatusStamp = Resources.Enum_AdvAMRStatusCode_ManualRead;

                }
                else if (MSAdvancedAMR.ResponseCommandType == AdvancedAMRCommandIdType.NoResponse)
                {
                    // A missing response on an optional request, one whose RequiredFlag is false,
                    // shows the optional label instead of the no-response text.
                    m_StatusStamp = MSAdvancedAMR.RequiredFlag ? Resources.Enum_AdvancedAMRCommandIdType_NoResponse : Resources.Optional;
                }
                else if (MSAdvancedAMR.StatusCode == AdvAMRStatusCode.PendingConsumption)
                {
                    m_StatusStamp = Resources.Enum_AdvAMRStatusCode_PendingConsumption;
                }
                else
                {
                    // Builds the resource key from the text of CommandStatusCode, so a code named
                    // X looks up Enum_PassFailErrorCode_X. GetString returns null for a missing
                    // key, which falls back to the name of StatusCode.
                    string faultStatusCode = Resources.ResourceManager.GetString(string.Format("Enum_PassFailErrorCode_{0}", MSAdvancedAMR.CommandStatusCode));
                    m_StatusStamp = string.IsNullOrEmpty(faultStatusCode) ? MSAdvancedAMR.StatusCode.ToString() : faultStatusCode;
                }

                return m_StatusStamp;
            }
        }

        public string MeterSessionAAMRID 
        {
            get
            {
                m_MeterSessionAAMRID = MSAdvancedAMR.Id; 
                return m_MeterSessionAAMRID; 
            }
        }

        public string ProcessedTimeStamp
        {
            get
            {
                // The stored ticks are read as UTC and converted to local time, then formatted
                // with the current culture.
                m_ProcessedTimeStamp = MSAdvancedAMR.CollectionDateTimeTicks.HasValue ? new System.DateTime(MSAdvancedAMR.CollectionDateTimeTicks.Value, System.DateTimeKind.Utc).ToLocalTime().ToString() : string.Empty;
                return m_ProcessedTimeStamp;
            }
        }

        public string AllIntervalChannelType
        {
            get
            {
                // A channel other than 1 or 2 keeps the previous value, which is an empty string
                // on the first read.
                if (MSAdvancedAMR.RequestedChannel == 1)
                {
                    m_AllIntervalChannelType = Resources.AllIntervalChannelOne;
                }
                else if (MSAdvancedAMR.RequestedChannel == 2)
                {
                    m_AllIntervalChannelType = Resources.AllIntervalChannelTwo;
                }

                return m_AllIntervalChannelType;
            }
        }

        public bool AllIntervalChannelTypeVisibility
        {
            get
            {
                // Compares the displayed request name with resource strings, so this holds only
                // when the enum description text equals one of these four resources exactly.
                if (RequestTypeName == Resources.Enum_AdvancedAMRRequestTypes_FullTableRead || RequestTypeName == Resources.Enum_AdvancedAMRRequestTypes_TwentyFourHourlyReads || RequestTypeName == Resources.Enum_AdvancedAMRRequestTypes_FortyDaysSpecifiedTime || RequestTypeName == Resources.Enum_AdvancedAMRRequestTypes_MIMO)
                {
                    // Among those requests, the channel label is shown only for electric meters or
                    // for sessions whose device class is Hydrogen.
                    if (MSMeterCategoryType == MeterCategoryType.Electric || MSFCSDeviceClass == FCSDeviceClass.Hydrogen)
                    {
                        m_AllIntervalChannelTypeVisibility = true;
                    }
                }

                return m_AllIntervalChannelTypeVisibility;
            }
        }
    }
}
