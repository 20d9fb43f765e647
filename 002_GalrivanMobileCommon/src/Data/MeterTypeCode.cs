using Galrivan.Mobile.Common.Interfaces;
using SQLite;
using System.ComponentModel;
using System.Drawing;

namespace Galrivan.Mobile.Common.Data
{
    /// <summary>
    /// This class manages the meter type code from database.
    /// </summary>
    public class MeterTypeCode : NestedCodesWrapper, ICode, INotifyPropertyChanged, INestedCodes
    {
        /// <summary>
        /// Backing member for the Code property.
        /// </summary>
        private string m_Code;

        /// <summary>
        /// Backing member for the Translation property.
        /// </summary>
        private string m_Translation;

        /// <summary>
        /// Backing member for the Checked property.
        /// </summary>
        private bool m_Selected;

        /// <summary>
        /// Backing member for the RFMode property.
        /// </summary>
        private string m_RFMode;

        /// <summary>
        /// Backing member for the Description property.
        /// </summary>
        private string m_Description;

        /// <summary>
        /// Backing member for the DefaultReadItemList property.
        /// </summary>
        private string m_DefaultReadItemList;

        /// <summary>
        /// Initializes a new instance of the MeterTypeCode class.
        /// </summary>
        public MeterTypeCode()
        {
        }

        /// <summary>
        /// Initializes a new instance of the MeterTypeCode class.
        /// </summary>
        /// <param name="code">MeterTypeCode object.</param>
        /// <param name="isChecked">A value indicating whether or not this code is checked.</param>
        public MeterTypeCode(MeterTypeCode code, bool isChecked)
        {
            // Copies only the code and its menu placement; RFMode, DefaultReadItemList and
            // TextColor keep their defaults in the new instance.
            Code = code.Code;
            // Translation is taken from the source's Description, not from its Translation.
            Translation = code.Description;
            MainMenuLevelIndicator = code.MainMenuLevelIndicator;
            SubMenuLevelIndicator = code.SubMenuLevelIndicator;
            // Checked comes from the parameter, so the same code can be copied into several
            // pickers, each with its own selection state.
            Checked = isChecked;
        }

        /// <summary>
        /// Gets or sets the code.
        /// </summary>
        public string Code
        {
            get => m_Code;

            set => Set(ref m_Code, value);
        }

        /// <summary>
        /// Gets or sets the translation.
        /// </summary>
        public string Translation
        {
            get => m_Translation;

            set
            {
                Set(ref m_Translation, value);

                // CodeAndTranslation is derived from this value and has no setter of its own, so
                // its change has to be raised here. Setting Code does not raise it.
                RaisePropertyChanged("CodeAndTranslation");
            }
        }

        /// <summary>
        /// Gets the code combined with the translation, useful for various pickers where we need grids with concatenated data.
        /// </summary>
        public string CodeAndTranslation => string.Format("{0} {1}", m_Code, m_Translation);

        /// <summary>
        /// Gets or sets a value indicating whether the code is checked or not.
        /// </summary>
        public bool Checked
        {
            get => m_Selected;
            // Backed by m_Selected; the property name and the field name differ.
            set
            {
                Set(ref this.m_Selected, value);
            }
        }

        /// <summary>
        /// Gets or sets the RFMode property.
        /// </summary>
        public string RFMode
        {
            get => m_RFMode;

            set => Set(ref m_RFMode, value);
        }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        public string Description
        {
            get => m_Description;

            set => Set(ref m_Description, value);
        }

        /// <summary>
        /// Gets or sets the default read item list.
        /// </summary>
        public string DefaultReadItemList
        {
            get => m_DefaultReadItemList;

            set => Set(ref m_DefaultReadItemList, value);
        }

        /// <summary>
        /// Gets or sets the text color of the code.
        /// </summary>
        [Ignore]
        public Color TextColor { get; set; }

        /// <summary>
        /// Override the ToString method for debugging.
        /// </summary>
        /// <returns>The description.</returns>
        public override string ToString()
        {
            // Returns Description, which can be null, so the result is not always a displayable
            // string.
            return Description;
        }
    }
}
