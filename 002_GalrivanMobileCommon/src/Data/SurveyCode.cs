/*
 * Holds the configuration of one survey type as a table entity: its title, two prompt texts, the
 * expected kind of answer, whether an answer and validation are required, and beep, flash and
 * vibrate alerts. SurveyItem reads these values to build its prompts, response limits and alerts.
 * For route-startup entries it also overwrites TypeOfAnswer with YesNo on the instance the
 * repository returned.
 */
using Galrivan.Mobile.Common.Enumerations;

namespace Galrivan.Mobile.Common.Data
{
    public class SurveyCode : AzureTableEntityBase
    {
        #region Instance Variables

        SurveyType m_SurveyType;
        string m_Title;
        bool m_AnswerRequired;
        string m_Prompt1;
        string m_Prompt2;
        SurveyAnswerType m_TypeOfAnswer;
        bool m_ValidationRequired;
        bool m_EnableBeep;
        bool m_EnableFlash;
        bool m_EnableVibrate;

        #endregion

        #region Constructors

        /// <summary>
        /// Leaves every field at its default, so the booleans start false and the strings null
        /// until they are set.
        /// </summary>
        public SurveyCode()
        {
        }

        #endregion

        #region Public Methods / Properties

        public SurveyType SurveyType
        {
            get { return m_SurveyType; }
            // Each setter goes through the base class Set with the property's name as a literal
            // string, and that string has to be kept in step if a property is renamed.
            set { Set<SurveyType>(ref m_SurveyType, value, "SurveyType"); }
        }

        public string Title
        {
            get { return m_Title; }
            set { Set<string>(ref m_Title, value, "Title"); }
        }

        public bool AnswerRequired
        {
            get { return m_AnswerRequired; }
            set { Set<bool>(ref m_AnswerRequired, value, "AnswerRequired"); }
        }

        public string Prompt1
        {
            get { return m_Prompt1; }
            set { Set<string>(ref m_Prompt1, value, "Prompt1"); }
        }

        public string Prompt2
        {
            get { return m_Prompt2; }
            set { Set<string>(ref m_Prompt2, value, "Prompt2"); }
        }

        public SurveyAnswerType TypeOfAnswer
        {
            get { return m_TypeOfAnswer; }
            set { Set<SurveyAnswerType>(ref m_TypeOfAnswer, value, "TypeOfAnswer"); }
        }

        public bool ValidationRequired
        {
            get { return m_ValidationRequired; }
            set { Set<bool>(ref m_ValidationRequired, value, "ValidationRequired"); }
        }

        public bool EnableBeep
        {
            get { return m_EnableBeep; }
            set { Set<bool>(ref m_EnableBeep, value, "EnableBeep"); }
        }

        public bool EnableFlash
        {
            get { return m_EnableFlash; }
            set { Set<bool>(ref m_EnableFlash, value, "EnableFlash"); }
        }

        public bool EnableVibrate
        {
            get { return m_EnableVibrate; }
            set { Set<bool>(ref m_EnableVibrate, value, "EnableVibrate"); }
        }
        #endregion
    }
}
