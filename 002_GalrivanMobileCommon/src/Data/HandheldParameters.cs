using Galrivan.Mobile.Common.Enumerations;

namespace Galrivan.Mobile.Common.Data
{
    /// <summary>
    /// Represents a single data collector parameter stored in the database
    /// </summary>
    public class HandheldParameters : AzureTableEntityBase
    {
        private DataCollectorParameterNames m_ParameterName;
        /// <summary>
        /// Gets or sets the parameter's name
        /// </summary>
        public DataCollectorParameterNames ParameterName
        {
            get { return m_ParameterName; }
            set { Set(ref m_ParameterName, value); }
        }//ParameterName

        private DataCollectorParameterType m_ParameterType;
        /// <summary>
        /// Gets or sets the parameter's type
        /// </summary>
        public DataCollectorParameterType ParameterType
        {
            get { return m_ParameterType; }
            set { Set(ref m_ParameterType, value); }
        }//ParameterType

        private string m_ParameterValue;
        /// <summary>
        /// Gets or sets the parameter's value
        /// </summary>
        public string ParameterValue
        {
            get { return m_ParameterValue; }
            set { Set(ref m_ParameterValue, value); }
        }//ParameterValue

    }//HandheldParameters
}//namespace Galrivan.Mobile.Common.Data
