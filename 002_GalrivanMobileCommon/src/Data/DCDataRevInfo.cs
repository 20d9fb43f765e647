using System;
using System.ComponentModel.DataAnnotations;

namespace Galrivan.Mobile.Common.Data
{
    /// <summary>
    /// Model for the date time last updated of data collector data.
    /// </summary>
    public class DCDataRevInfo : AzureTableEntityBase
    {
        /// <summary>
        /// The m_ DC data type
        /// </summary>
        private int m_DCDataType;

        /// <summary>
        /// The m_ date time last updated
        /// </summary>
        private DateTime? m_DateTimeLastUpdated;

        /// <summary>
        /// Gets or sets the type of the dc data.
        /// </summary>
        /// <value>
        /// The type of the dc data.
        /// </value>
        public int DCDataType
        {
            get
            {
                return m_DCDataType;
            }
            set
            {
                // Kept as a plain int rather than an enumeration, so unknown type codes are still
                // stored.
                this.Set<int>(ref m_DCDataType, value, "DCDataType");
            }
        }

        /// <summary>
        /// Gets or sets the date time last updated.
        /// </summary>
        /// <value>
        /// The date time last updated.
        /// </value>
        public DateTime? DateTimeLastUpdated
        {
            get
            {
                return m_DateTimeLastUpdated;
            }
            set
            {
                // Null means no update time is recorded for this data type.
                this.Set<DateTime?>(ref m_DateTimeLastUpdated, value, "DateTimeLastUpdated");
            }
        }
    }
}
