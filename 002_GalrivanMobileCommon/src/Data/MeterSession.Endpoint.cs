using Galrivan.Mobile.Radio.SRead;
using SQLite;

namespace Galrivan.Mobile.Common.Data
{
    public partial class MeterSession
    {
        /// <summary>
        /// The endpoint type, stored as its number in TypeOfEndpointDB (as LostMeter does).
        /// </summary>
        [Ignore]
        public EndpointType TypeOfEndpoint
        {
            get { return (EndpointType)TypeOfEndpointDB; }
            set { TypeOfEndpointDB = (int)value; }
        }
    }
}
