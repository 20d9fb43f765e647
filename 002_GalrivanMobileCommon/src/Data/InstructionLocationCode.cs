using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Interfaces;

namespace Galrivan.Mobile.Common.Data
{
    /// <summary>
    /// Represents a handheld location enter as part of a category.
    /// </summary>
    public class InstructionLocationCode : NestedCodesWrapper, INestedCodes
    {
        private string m_Code;
        /// <summary>
        /// The location's code.
        /// </summary>
        public string Code
        {
            get { return m_Code; }
            set { Set(ref m_Code, value); }
        }//Code

        private InstructionLocationCodeType m_InstructionLocationCodeType;
        /// <summary>
        /// The location's handheld  type
        /// </summary>
        public InstructionLocationCodeType InstructionLocationCodeType
        {
            get { return m_InstructionLocationCodeType; }
            set { Set(ref m_InstructionLocationCodeType, value); }
        }//InstructionLocationCodeType

        private string m_Translation;
        /// <summary>
        /// The location's translation or friendly name.
        /// </summary>
        public string Translation
        {
            get { return m_Translation; }
            set { Set(ref m_Translation, value); }
        }//Translation


        /// <summary>
        /// Gets a string containing both the code and the translation.
        /// </summary>
        public string CodeAndTranslation
        {
            // A null code or translation turns into an empty part. For example, "12" and null give
            // "12 ", with a trailing space.
            get { return string.Format("{0} {1}", m_Code, m_Translation); }
        }//CodeAndTranslation

        private bool m_Selected;
        /// <summary>
        /// Gets or sets the code's select state.
        /// </summary>
        public bool Checked
        {
            get { return m_Selected; }
            set { Set(ref m_Selected, value); }
        }//Checked

        private InstructionLocationCodeIndicator m_InstructionLocationCodeIndicator;
        /// <summary>
        /// The location's Handheld indicator.
        /// </summary>
        public InstructionLocationCodeIndicator InstructionLocationCodeIndicator
        {
            get { return m_InstructionLocationCodeIndicator; }
            set { Set(ref m_InstructionLocationCodeIndicator, value); }
        }//InstructionLocationCodeIndicator

        private bool m_Beep;
        /// <summary>
        /// The Beeping state
        /// </summary>
        public bool Beep
        {
            get { return m_Beep; }
            set { Set(ref m_Beep, value); }
        }//Beep

        private bool m_Flash;
        /// <summary>
        /// The Flash state
        /// </summary>
        public bool Flash
        {
            get { return m_Flash; }
            set { Set(ref m_Flash, value); }
        }//Flash

        private bool m_Vibrate;
        /// <summary>
        /// The Vibration state
        /// </summary>
        public bool Vibrate
        {
            get { return m_Vibrate; }
            set { Set(ref m_Vibrate, value); }
        }//Vibrate

        private DisplayIndicator m_DisplayIndicator;
        /// <summary>
        /// The Handheld Display state
        /// </summary>
        public DisplayIndicator DisplayIndicator
        {
            get { return m_DisplayIndicator; }
            set { Set(ref m_DisplayIndicator, value); }
        }

        /// <summary>
        /// Used for UI binding purposes in the Instructions Page.
        /// </summary>
        [SQLite.Ignore]
        public System.Drawing.Color TextColor { get; set; }

        public InstructionLocationCode() { }

        /// <summary>
        /// Copy constructor used to build a list entry with its own checked state. Passing a null
        /// code throws.
        /// </summary>
        public InstructionLocationCode(InstructionLocationCode code, bool isChecked)
        {
            // InstructionLocationCodeType and TextColor are not copied, so the copy keeps their
            // defaults.
            Code = code.Code;
            Translation = code.Translation;
            Beep = code.Beep;
            Flash = code.Flash;
            Vibrate = code.Vibrate;
            DisplayIndicator = code.DisplayIndicator;
            InstructionLocationCodeIndicator = code.InstructionLocationCodeIndicator;
            MainMenuLevelIndicator = code.MainMenuLevelIndicator;
            SubMenuLevelIndicator = code.SubMenuLevelIndicator;
            Checked = isChecked;
        }
    }//InstructionLocationCode
}//namespace Galrivan.Mobile.Common.Data
