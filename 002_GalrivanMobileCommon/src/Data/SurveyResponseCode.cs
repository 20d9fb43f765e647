/*
 * Holds one selectable survey response code with its text, translation, per-survey validity flags
 * and photo prompt. Each stored property writes through the inherited Set helper. Translation also
 * announces a change to CodeAndTranslation, a value it computes from other fields. The copy
 * constructor builds a checked or unchecked copy of another code's identifying fields.
 */
using Galrivan.Mobile.Common.Interfaces;
using System.ComponentModel.DataAnnotations;
using Galrivan.Mobile.Common.Helpers;
using GalaSoft.MvvmLight;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace Galrivan.Mobile.Common.Data
{
    #region Survey Response Codes
    public class SurveyResponseCode : NestedCodesWrapper, INestedCodes
    {

        #region Fields

        private bool m_ValidForSurvey1;
        private bool m_ValidForSurvey2;
        private string m_Text;
        private string m_Code;
        private string m_Translation;
        private bool m_Selected;
        private bool m_PromptForPhoto;

        #endregion

        #region Ctor(s)

        /// <summary>
        /// Copies only Code, Translation and the two menu level indicators, then applies isChecked;
        /// Text, both survey flags, PromptForPhoto and TextColor keep their defaults. A null code
        /// throws NullReferenceException on the first read.
        /// </summary>
        public SurveyResponseCode(SurveyResponseCode code, bool isChecked)
        {
            Code = code.Code;
            Translation = code.Translation;
            MainMenuLevelIndicator = code.MainMenuLevelIndicator;
            SubMenuLevelIndicator = code.SubMenuLevelIndicator;
            Checked = isChecked;
        }

        public SurveyResponseCode() : base() { }

        #endregion

        public bool ValidForSurvey1 { get { return m_ValidForSurvey1; } set { Set(ref m_ValidForSurvey1, value); } }

        public bool ValidForSurvey2 { get { return m_ValidForSurvey2; } set { Set(ref m_ValidForSurvey2, value); } }

        public string Text { get { return m_Text; } set { Set(ref m_Text, value); } }

        public string Code { get { return m_Code; } set { Set(ref m_Code, value); } }

        public string Translation
        {
            get
            {
                return m_Translation;
            }
            set
            {
                Set(ref m_Translation, value);
                // CodeAndTranslation has no setter or field of its own, so binding targets refresh
                // only because of this extra notification.
                RaisePropertyChanged(nameof(CodeAndTranslation));
            }
        }

        /// <summary>
        /// Joins the fields with one space: Code "A1" and Translation "Leak" give "A1 Leak"; a null
        /// part formats as empty, so a null Translation gives "A1 ".
        /// </summary>
        public string CodeAndTranslation { get { return string.Format("{0} {1}", m_Code, m_Translation); } }

        /// <summary>
        /// Backed by m_Selected, the field the copy constructor fills through this setter.
        /// </summary>
        public bool Checked { get { return m_Selected; } set { Set(ref m_Selected, value); } }

        public bool PromptForPhoto { get { return m_PromptForPhoto; } set { Set(ref m_PromptForPhoto, value); } }

        /// <summary>
        /// Not mapped to a SQLite column and raises no change notification, so it lives only in
        /// memory.
        /// </summary>
        [SQLite.Ignore]
        public Color TextColor { get; set; }

    }
    #endregion

}
