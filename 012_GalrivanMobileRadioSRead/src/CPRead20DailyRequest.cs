namespace Galrivan.Mobile.Radio.SRead
{
    using System;

    /// <summary>
    /// Request for 20 Daily Read Leak Data
    /// </summary>
    public class CPRead20DailyRequest : CPReadDailyRequestBase
    {
        /// <summary>
        /// Reading Types of Daily Reads
        /// </summary>
        public enum ReadingTypes
        {
            /// <summary>
            /// Current 20day reads
            /// </summary>
            Current20 = 0,

            /// <summary>
            /// Previous 20day reads
            /// </summary>
            Previous20 = 20
        };

        /// <summary>
        /// Initializes a new instance of the <see cref="CPRead20DailyRequest"/> class.
        /// </summary>
        /// <param name="endpointId">
        /// 7 ASCII digit endpoint ID for the target endpoint.
        /// </param>
        /// <param name="endpointType">
        /// Endpoint Type value for the target endpoint.
        /// </param>
        /// <param name="seqNum">
        /// Request Sequence Number can be any value from 0 to 255.
        /// </param>
        /// <param name="setTimeInEndpoint">
        /// Set to true to load the current time into the endpoint.
        /// </param>
        /// <param name="readingType">
        /// Value indicating if 20 day reads are current or previous reads 
        /// </param>
        /// <param name="tag">
        /// Tag object to be available for the SRead client.
        /// </param>
        public CPRead20DailyRequest(
                UInt32 endpointId,
                EndpointType endpointType,
                byte seqNum,
                bool setTimeInEndpoint,
                ReadingTypes readingType = ReadingTypes.Current20,
                object tag = null)
            : base(endpointId, endpointType, seqNum, setTimeInEndpoint, tag)
        {
            // ReadingType values are day offsets, so Previous20 reads the 20 days that lie 20 days
            // before the current block.
            this.NumberOfDaysToRead = 20;
            this.NumberOfDaysBackFromCurrent = (int)readingType;
        }
    }
}
