using System;
using Galrivan.Mobile.Common.Interfaces;
using System.ComponentModel.DataAnnotations;

namespace Galrivan.Mobile.Common.Data
{
    /// <summary>
    /// One row of interval data for a meter session. Each row carries a start time, one status
    /// value and up to sixteen readings, so a longer profile is spread over several rows tied
    /// together by the session ids.
    /// </summary>
    public class GenXIntervalData : AzureTableEntityBase, IRouteTableExtended
    {
        [SQLite.Indexed]
        public string RouteId
        {
            get;
            set;
        }

        /// <summary>
        /// Links the row to the advanced AMR session that produced it. MeterSessionId links it to
        /// the plain meter session, and both are indexed because rows are looked up by either one.
        /// </summary>
        [SQLite.Indexed]
        public string MeterSessionAdvAMRId
        {
            get;
            set;
        }

        [SQLite.Indexed]
        public string MeterSessionId
        {
            get;
            set;
        }

        /// <summary>
        /// The SequenceNumber is if the customer has more than one meter
        /// </summary>
        public uint SequenceNumber
        {
            get;
            set;
        }//SequenceNumber

        /// <summary>
        /// Date and time of Interval data
        /// </summary>
        public DateTime? IntervalDateTime
        {
            get;
            set;
        }//IntervalDateTime

        /// <summary>
        /// Interval Status
        /// </summary>
        public long? IntervalStatus
        {
            get;
            set;
        }//IntervalStatus

        /// <summary>
        /// Interval 1 Reading
        /// </summary>
        public long? Interval1Reading
        {
            get;
            set;
        }//Interval1Reading

        /// <summary>
        /// Interval 2 Reading
        /// </summary>
        public long? Interval2Reading
        {
            get;
            set;
        }//Interval2Reading

        /// <summary>
        /// Interval 3 Reading
        /// </summary>
        public long? Interval3Reading
        {
            get;
            set;
        }//Interval3Reading

        /// <summary>
        /// Interval 4 Reading
        /// </summary>
        public long? Interval4Reading
        {
            get;
            set;
        }//Interval4Reading

        /// <summary>
        /// Interval 5 Reading
        /// </summary>
        public long? Interval5Reading
        {
            get;
            set;
        }//Interval5Reading

        /// <summary>
        /// Interval 6 Reading
        /// </summary>
        public long? Interval6Reading
        {
            get;
            set;
        }//Interval6Reading

        /// <summary>
        /// Interval 7 Reading
        /// </summary>
        public long? Interval7Reading
        {
            get;
            set;
        }//Interval7Reading

        /// <summary>
        /// Interval 8 Reading
        /// </summary>
        public long? Interval8Reading
        {
            get;
            set;
        }//Interval8Reading

        /// <summary>
        /// Interval 9 Reading
        /// </summary>
        public long? Interval9Reading
        {
            get;
            set;
        }//Interval9Reading

        /// <summary>
        /// Interval 10 Reading
        /// </summary>
        public long? Interval10Reading
        {
            get;
            set;
        }//Interval10Reading

        /// <summary>
        /// Interval 11 Reading
        /// </summary>
        public long? Interval11Reading
        {
            get;
            set;
        }//Interval11Reading

        /// <summary>
        /// Interval 12 Reading
        /// </summary>
        public long? Interval12Reading
        {
            get;
            set;
        }//Interval12Reading

        /// <summary>
        /// Interval 13 Reading
        /// </summary>
        public long? Interval13Reading
        {
            get;
            set;
        }//Interval13Reading

        /// <summary>
        /// Interval 14 Reading
        /// </summary>
        public long? Interval14Reading
        {
            get;
            set;
        }//Interval 14 Reading

        /// <summary>
        /// Interval 15 Reading
        /// </summary>
        public long? Interval15Reading
        {
            get;
            set;
        }//Interval15Reading

        /// <summary>
        /// Interval 16 Reading
        /// </summary>
        public long? Interval16Reading
        {
            get;
            set;
        }//Interval16Reading


    }//GenXIntervalData
}//namespace Galrivan.Mobile.Common.Data
