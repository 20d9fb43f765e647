using System;

namespace Galrivan.Mobile.Radio.SRead
{
    /// <summary>
    /// Request for CP Read Daily Request
    /// </summary>
    public class CPReadDailyRequest : CPReadDailyRequestBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CPReadDailyRequest"/> class.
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
        /// <param name="requestedDayToRead">
        /// Specify a date to retrieve the reading for; null requests the current day.
        /// </param>
        /// <param name="numberOfDaysToRead">
        /// Specify the number of consecutive daily readings to retrieve, measured from the requestedDayToRead; must be at most 20; null requests one reading.
        /// </param>
        /// <param name="setTimeInEndpoint">
        /// Set to true to load the current time into the endpoint.
        /// </param>
        /// <param name="tag">
        /// Tag object to be available for the SRead client.
        /// </param>
        public CPReadDailyRequest(
                UInt32 endpointId,
                EndpointType endpointType,
                byte seqNum,
                DateTime? requestedDayToRead,
                UInt16? numberOfDaysToRead,
                bool setTimeInEndpoint,
                object tag = null)
            : base(endpointId, endpointType, seqNum, setTimeInEndpoint, tag)
        {
            // Defaults to one reading when numberOfDaysToRead is null. The check below allows 0,
            // and it then becomes a 0-day request.
            this.NumberOfDaysToRead = 0x01;
            if ( numberOfDaysToRead != null)
            {
                if (numberOfDaysToRead > 20)
                {
                    throw new ArgumentException("number of daily readings requested exceeds the maximum of 20");
                }
                // The limit of 20 checked above makes the cast to byte lossless.
                this.NumberOfDaysToRead = (byte)((UInt16)numberOfDaysToRead);
            }
            // Throws for future days or days more than 480 in the past, so the request is never
            // built with those values.
            this.NumberOfDaysBackFromCurrent = ComputePreviousReadDay(requestedDayToRead, endpointId);
        }

        /// <summary>
        /// Computes the number of days back from current day for the daily read
        /// </summary>
        /// <param name="requestedDayToRead">
        /// Day to compute
        /// </param>
        /// <param name="endpointId">
        /// Endpoint ID used for logging
        /// </param>
        /// <returns>
        /// Number of days back from today for read
        /// </returns>
        internal int ComputePreviousReadDay(DateTime? requestedDayToRead, UInt32 endpointId = 0xAAAA)
        {
            DateTime todayDateTime = DateTime.UtcNow;
            // Only the date part of UTC now is kept, so the day count is in whole calendar days.
            DateTime todayDateTimeOnlyDate = new DateTime(todayDateTime.Year, todayDateTime.Month, todayDateTime.Day);

            DateTime requestedDayOnlyDate = todayDateTimeOnlyDate;
            if (requestedDayToRead != null)
            {
                // A local requested time is converted to UTC before it is cut to its calendar date,
                // so it is compared with the UTC date of today.
                DateTime requestedDay = requestedDayToRead.Value.Kind == DateTimeKind.Local ? requestedDayToRead.Value.ToUniversalTime() : requestedDayToRead.Value;
                requestedDayOnlyDate = new DateTime(requestedDay.Year, requestedDay.Month, requestedDay.Day); 
            }

            if (requestedDayOnlyDate > todayDateTimeOnlyDate)
            {
                throw new ArgumentException(string.Format("requested read day is in the future (ID: {0})", (uint) endpointId));
            }

            TimeSpan diff = todayDateTimeOnlyDate.Subtract(requestedDayOnlyDate);
            // Both values are midnights, so TotalDays is a whole number, e.g. today 10 March and a
            // request for 8 March gives 2.
            int numDays = (int)diff.TotalDays;
            
            // 480 is still accepted; 481 or more throws.
            if ( numDays > 480 )
            {
                throw new ArgumentException(string.Format("requested read day is more than 480 days in the past (ID: {0})", (uint)endpointId));
            }

            return numDays;
        }
    }
}
