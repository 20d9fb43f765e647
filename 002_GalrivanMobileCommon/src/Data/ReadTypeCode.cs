using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Interfaces;
using System.ComponentModel;

namespace Galrivan.Mobile.Common.Data
{
    /// <summary>
    /// Data representation of the Read Type Code table.
    /// </summary>
    public class ReadTypeCode : AzureTableEntityBase,ICode,INotifyPropertyChanged
    {
        /// <summary>
        /// Gets or sets the code.
        /// </summary>
        /// <value>The code.</value>
        public string Code
        {
            // Changing Code or Translation raises no notification for CodeAndTranslation, so bound
            // views of the combined text do not refresh on their own.
            get { return m_Code; }
            set { Set(ref m_Code, value, "Code"); }
        }
        /// <summary>
        /// Gets or sets the translation.
        /// </summary>
        /// <value>The translation.</value>
        public string Translation
        {
            get { return m_Translation; }
            set { Set(ref m_Translation, value, "Translation"); }
        }
        
        /// <summary>
        /// Gets the code and translation.
        /// </summary>
        /// <value>The code and translation.</value>
        [SQLite.Ignore]
        public string CodeAndTranslation
        {
            // Built on every read and excluded from the SQLite table. For example, Code "01" with
            // Translation "Meter" gives "01 Meter", and a null part leaves only the separating
            // space.
            get { return string.Format("{0} {1}", m_Code, m_Translation); }
        }
        
        /// <summary>
        /// Gets or sets a value indicating whether [selected].
        /// </summary>
        /// <value><c>true</c> if [selected]; otherwise, <c>false</c>.</value>
        public bool Checked
        {
            // Backed by m_Selected but notified as "Checked"; bindings must use the property name.
            get
            {
                return m_Selected;
            }
            set
            {
                Set(ref m_Selected, value, "Checked");
            }
        }

        /// <summary>
        /// Gets or sets the RF mode.
        /// </summary>
        /// <value>The RF mode.</value>
        public RFModes RFMode
        {
            get { return m_RFMode; }
            set { Set(ref m_RFMode, value, "RFMode"); }
        }

        /// <summary>
        /// This property carries no comment of its own; it holds the ReadDirection enum value.
        /// </summary>
        public ReadDirection ReadDirectionInd
        {
            get { return m_ReadDirectionInd; }
            set { Set(ref m_ReadDirectionInd, value, "ReadDirectionInd"); }
        }

        /// <summary>
        /// Returns the translation.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents the current <see cref="Galrivan.Mobile.Common.Data.ReadTypeCode"/>.
        /// </returns>
        public override string ToString ()
        {
            // Returns Translation, not Code, so displays show the readable text; the result is
            // null when Translation is unset.
            return Translation;
        }

        #region Private Fields
        string m_Code;
        string m_Translation;
        bool m_Selected;
        RFModes m_RFMode;
        ReadDirection m_ReadDirectionInd;
        #endregion Private Fields
    }
}
