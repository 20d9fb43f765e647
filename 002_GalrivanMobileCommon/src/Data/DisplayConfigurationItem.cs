using Galrivan.Mobile.Common.Enumerations;
using Newtonsoft.Json;
using SQLite;

namespace Galrivan.Mobile.Common.Data
{
    /// <summary>
    /// Data Class to hold information about a configured display. These are items from the DisplayConfiguration.json config file
    /// </summary>
    public class DisplayConfigurationItem : AzureTableEntityBase
    {
        /// <summary>
        /// The m_ column
        /// </summary>
        private int m_Column;

        /// <summary>
        /// The m_ field
        /// </summary>
        private DisplayConfigurationField m_Field;

        /// <summary>
        /// The m_ length
        /// </summary>
        private int m_Length;

        /// <summary>
        /// The m_ offset
        /// </summary>
        private int m_Offset;

        /// <summary>
        /// The m_ row
        /// </summary>
        private int m_Row;

        /// <summary>
        /// The m_ free form text
        /// </summary>
        private string m_FreeFormText;

        /// <summary>
        /// The column on the line item measuring from offset 0.
        /// </summary>
        /// <value>
        /// The column.
        /// </value>
        public int Column
        {
            get
            {
                return m_Column;
            }
            set
            {
                // Together with Row this places the item on the display grid.
                Set<int>(ref m_Column, value, "Column");
            }
        }

        /// <summary>
        /// The id of the DisplayConfigurationFields enumeration value.
        /// </summary>
        /// <value>
        /// The field.
        /// </value>
        public DisplayConfigurationField Field
        {
            get
            {
                return m_Field;
            }
            set
            {
                // Selects what is shown; FreeFormText is read only when this is the free form
                // value.
                Set<DisplayConfigurationField>(ref m_Field, value, "Field");
            }
        }

        /// <summary>
        /// The length of the item in % of the display window. 
        /// </summary>
        /// <value>
        /// The length.
        /// </value>
        public int Length
        {
            get
            {
                return m_Length;
            }
            set
            {
                // A percentage of the display window, so values are expected in the range 0 to
                // 100.
                Set<int>(ref m_Length, value, "Length");
            }
        }

        /// <summary>
        /// The offset position on the line, measuring from offset 0.
        /// </summary>
        /// <value>
        /// The offset.
        /// </value>
        public int Offset
        {
            get
            {
                return m_Offset;
            }
            set
            {
                // Measured from 0 on the line, the same origin as Column.
                Set<int>(ref m_Offset, value, "Offset");
            }
        }

        /// <summary>
        /// The row for this item.
        /// </summary>
        /// <value>
        /// The row.
        /// </value>
        public int Row
        {
            get
            {
                return m_Row;
            }
            set
            {
                Set<int>(ref m_Row, value, "Row");
            }
        }

        /// <summary>
        /// If used, the FreeForm text to display. This will be ignored unless the Field value is set to DisplayConfigurationField.FreeFormText
        /// </summary>
        /// <value>
        /// The free form text.
        /// </value>
        public string FreeFormText
        {
            get
            {
                return m_FreeFormText;
            }
            set
            {
                // Stored even when Field is not free form, but then not shown.
                Set<string>(ref m_FreeFormText, value, "FreeFormText");
            }
        }
    }
}
