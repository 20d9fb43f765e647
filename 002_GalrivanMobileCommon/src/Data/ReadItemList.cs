/*
 * Describes a read item list as a table entity: an id, a description and a meter type string, plus
 * flags for the keyed, walk-by, wand and optical read kinds and for load profile reading and
 * demand reset. Each setter stores its value through the base Set helper along with the property
 * name. ToString returns only the id.
 */
namespace Galrivan.Mobile.Common.Data
{
    public class ReadItemList : AzureTableEntityBase
    {
        /// <summary>
        /// Sets nothing, so every flag starts false and every string null.
        /// </summary>
        public ReadItemList()
        {

        }
        /// <summary>
        /// Shares its name and string type with ReadItem.ReadItemListID, but this class keeps no
        /// link between the two.
        /// </summary>
        public string ReadItemListID
        {
            get
            {
                return m_ReadItemListID;
            }
            set
            {
                Set(ref m_ReadItemListID, value, "ReadItemListID");
            }
        }

        public string Description
        {
            get
            {
                return m_Description;
            }
            set
            {
                Set(ref m_Description, value, "Description");
            }
        }

        public string MeterType
        {
            get
            {
                return m_MeterType;
            }
            set
            {
                Set(ref m_MeterType, value, "MeterType");
            }
        }

        /// <summary>
        /// The four Support flags are independent, and no check here stops all of them being true
        /// at once, or all false.
        /// </summary>
        public bool SupportKeyedRead
        {
            get
            {
                return m_SupportKeyedRead;
            }
            set
            {
                Set(ref m_SupportKeyedRead, value, "SupportKeyedRead");
            }
        }

        public bool SupportWalkByRead
        {
            get
            {
                return m_SupportWalkByRead;
            }
            set
            {
                Set(ref m_SupportWalkByRead, value, "SupportWalkByRead");
            }
        }

        public bool SupportWandRead
        {
            get
            {
                return m_SupportWandRead;
            }
            set
            {
                Set(ref m_SupportWandRead, value, "SupportWandRead");
            }
        }

        public bool SupportOpticalRead
        {
            get
            {
                return m_SupportOpticalRead;
            }
            set
            {
                Set(ref m_SupportOpticalRead, value, "SupportOpticalRead");
            }
        }

        public bool ReadLoadProfile
        {
            get
            {
                return m_ReadLoadProfile;
            }
            set
            {
                Set(ref m_ReadLoadProfile, value, "ReadLoadProfile");
            }
        }

        public bool ResetDemandFlag
        {
            get
            {
                return m_ResetDemandFlag;
            }
            set
            {
                Set(ref m_ResetDemandFlag, value, "ResetDemandFlag");
            }
        }


        #region Public Method
        /// <summary>
        /// Returns the id alone. A list whose id was never set gives null, and two lists with the
        /// same id show the same text.
        /// </summary>
        public override string ToString()
        {
            return this.ReadItemListID;
        }
        #endregion Public Method
        #region Private Fields
        /// <summary>
        /// These backing fields are read directly by the getters and written only through Set.
        /// </summary>
        string m_ReadItemListID;
        string m_Description;
        string m_MeterType;
        bool m_SupportKeyedRead;
        bool m_SupportWalkByRead;
        bool m_SupportWandRead;
        bool m_SupportOpticalRead;
        bool m_ReadLoadProfile;
        bool m_ResetDemandFlag;

        #endregion Private Fields
    }
}
