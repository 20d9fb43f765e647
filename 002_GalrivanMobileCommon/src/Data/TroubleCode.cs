using Galrivan.Mobile.Common.Interfaces;
using SQLite;
using System.ComponentModel;
using Xamarin.Forms;

namespace Galrivan.Mobile.Common.Data
{
    /// <summary>
    /// Code table row of a trouble code; Checked marks it chosen on the trouble-code page.
    /// </summary>
    public class TroubleCode : NestedCodesWrapper, INestedCodes, ICode, INotifyPropertyChanged
    {
        private string m_Code;
        private string m_Translation;
        private bool m_Selected;

        public TroubleCode() : base() { }

        /// <summary>
        /// A copy of a stored code for a choice list, checked or not.
        /// </summary>
        public TroubleCode(TroubleCode code, bool isChecked) : this()
        {
            Id = code.Id;
            m_Code = code.Code;
            m_Translation = code.Translation;
            m_Selected = isChecked;
        }

        /// <summary>
        /// Text color of the list entry; not stored.
        /// </summary>
        [Ignore]
        public Color TextColor { get; set; }

        public string Code
        {
            get { return m_Code; }
            set { Set(ref m_Code, value, "Code"); }
        }

        public string Translation
        {
            get { return m_Translation; }
            set { Set(ref m_Translation, value, "Translation"); }
        }

        [Ignore]
        public string CodeAndTranslation
        {
            get { return string.Format("{0} {1}", m_Code, m_Translation); }
        }

        public bool Checked
        {
            get { return m_Selected; }
            set { Set(ref m_Selected, value, "Checked"); }
        }

        public override string ToString()
        {
            return Translation;
        }
    }
}
