/*
 * Maps one SQLite row that ties a meter category and an endpoint type to a minimum and maximum
 * endpoint ID, all four as non-unique indexed string columns set through the base Set helper.
 */
using Galrivan.Mobile.Common.Interfaces;
using SQLite;

namespace Galrivan.Mobile.Common.Data
{
    public class EndpointFunctionality : AzureTableEntityBase
    {
        private string m_MeterCategory;
        private string m_MinRangeEndpointID;
        private string m_MaxRangeEndpointID;
        private string m_EndpointType;

        [Indexed(Unique = false)]
        public string MeterCategory
        {
            get { return m_MeterCategory; }
            set
            {
                Set(ref m_MeterCategory, value);
            }
        }
        /// <summary>
        /// Both range bounds are text columns, so SQLite compares them character by character: "9"
        /// sorts after "10".
        /// </summary>
        [Indexed(Unique = false)]
        public string MinRangeEndpointID
        {
            get { return m_MinRangeEndpointID; }
            set { Set(ref m_MinRangeEndpointID, value); }
        }
        [Indexed(Unique = false)]
        public string MaxRangeEndpointID
        {
            get { return m_MaxRangeEndpointID; }
            set { Set(ref m_MaxRangeEndpointID, value); }
        }
        [Indexed(Unique = false)]
        public string EndpointType
        {
            get { return m_EndpointType; }
            set { Set(ref m_EndpointType, value); }
        }
    }
}
