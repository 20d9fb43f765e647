/*
 * Stores one string key and string value pair as a row through AzureTableEntityBase.
 */
using System.Data.Common;
using Galrivan.Mobile.Common;
using Galrivan.Mobile.Common.Data;

namespace Galrivan.Mobile.Common.Data
{
    public class Metadata : AzureTableEntityBase
    {
        public Metadata()
        {
        }

        /// <summary>
        /// Assigns through the properties, so both values pass through the base Set helper just as
        /// later changes do.
        /// </summary>
        public Metadata(string key, string value)
        {
            Key = key;
            Value = value;
        }
        private string m_Key;
        public string Key
        {
            get { return m_Key; }
            set { Set(ref m_Key, value); }
        }

        private string m_Value;
        public string Value
        {
            get { return m_Value; }
            set { Set(ref m_Value, value); }
        }
    }
}
