using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Radio.SRead;
using GalaSoft.MvvmLight.Command;
using SQLite;

namespace Galrivan.Mobile.Common.Data
{
    /// <summary>
    /// Translates an endpoint code to text, together with the dial count, multiplier and truncation
    /// used for that endpoint type.
    /// </summary>
    public class EndpointTranslation : AzureTableEntityBase, ICode
    {
        private string m_Code;
        private string m_Translation;
        private bool m_Selected;
        private int m_Dials;
        private int m_TypeOfEndpointDB;
        private string m_ReadType;
        private string m_Description;
        private double m_Multiplier;
        private int m_TruncationFactor;

        /// <summary>
        /// Initializes a new instance of the <see cref="Galrivan.Mobile.Common.Data.EndpointTranslation"/> class.
        /// </summary>
        public EndpointTranslation()
        {
            
        }

        /// <summary>
        /// Takes Code and Translation from the given code, and the checked state from the
        /// arguments.
        /// </summary>
        public EndpointTranslation(ICode code, bool isChecked)
        {
            Code = code.Code;
            Translation = code.Translation;
            Checked = isChecked;
        }

        /// <summary>
        /// Gets or sets the code.
        /// </summary>
        /// <value>The code.</value>
        public string Code {
            get { return m_Code; }
            set { Set(ref m_Code, value); }
        }

        /// <summary>
        /// Gets or sets the translation.
        /// </summary>
        /// <value>The translation.</value>
        public string Translation {
            get { return m_Translation; }
            set { 
                // CodeAndTranslation is computed, so its change notice is raised here by hand
                // after the translation is stored.
                Set(ref m_Translation, value); 
                RaisePropertyChanged("CodeAndTranslation");
            }
        }

        /// <summary>
        /// Gets the code and translation.
        /// </summary>
        /// <value>The code and translation.</value>
        public string CodeAndTranslation
        {
            // For example, Code "12" with Translation "Leak" gives "12 Leak". A null part leaves
            // just the space beside the other part.
            get { return $"{m_Code} {m_Translation}"; }
        }

        /// <summary>
        /// Gets or sets the checked.
        /// </summary>
        /// <value>The checked.</value>
        public bool Checked {
            get { return m_Selected; }
            set { Set(ref m_Selected, value); }
        }

        /// <summary>
        /// Gets or sets the dials.
        /// </summary>
        /// <value>The dials.</value>
        public int Dials
        {
            get { return m_Dials; }
            set { Set(ref m_Dials, value); }
        }

        /// <summary>
        /// Ignored by SQLite. The enum is persisted through TypeOfEndpointDB as an int, and the
        /// cast does not check that the number is a defined member.
        /// </summary>
        [Ignore]
        public EndpointType TypeOfEndpoint {
            get { return (EndpointType)TypeOfEndpointDB; }
            set { TypeOfEndpointDB = (int)value; }
        }

        public int TypeOfEndpointDB {
            get { return m_TypeOfEndpointDB; }
            set { Set(ref m_TypeOfEndpointDB, value); }
        }

        public string ReadType {
            get { return m_ReadType; }
            set { Set(ref m_ReadType, value); }
        }

        public string Description {
            get { return m_Description; }
            set { Set(ref m_Description, value); }
        }

        public double Multiplier {
            get { return m_Multiplier; }
            set { Set(ref m_Multiplier, value); }
        }

        public int TruncationFactor {
            get { return m_TruncationFactor; }
            set { Set(ref m_TruncationFactor, value); }
        }
    }
}
