using System;
using Galrivan.Mobile.Common.Enumerations;
using SQLite;

namespace Galrivan.Mobile.Common.Data
{
    /// <summary>
    /// One timesheet event (route start/stop/pause/resume/load, sign-on/off, ...) written by the
    /// route statistics manager and uploaded with the reads.
    /// </summary>
    public class UserStatistics : AzureTableEntityBase
    {
        private UserStatisticsType m_EventType;
        private DateTime? m_EventDateTime;
        private long m_ElapsedTime;
        private string m_RouteId;
        private string m_RouteDisplayName;
        private string m_UserName;
        private DateTime? m_LastReadDateTime;
        private string m_BreakComment;

        public UserStatisticsType EventType { get => m_EventType; set => Set(ref m_EventType, value); }

        public DateTime? EventDateTime { get => m_EventDateTime; set => Set(ref m_EventDateTime, value); }

        /// <summary>
        /// Seconds since the event that opened this one (0 for opening events).
        /// </summary>
        public long ElapsedTime { get => m_ElapsedTime; set => Set(ref m_ElapsedTime, value); }

        [Indexed]
        public string RouteId { get => m_RouteId; set => Set(ref m_RouteId, value); }

        public string RouteDisplayName { get => m_RouteDisplayName; set => Set(ref m_RouteDisplayName, value); }

        public string UserName { get => m_UserName; set => Set(ref m_UserName, value); }

        public DateTime? LastReadDateTime { get => m_LastReadDateTime; set => Set(ref m_LastReadDateTime, value); }

        public string BreakComment { get => m_BreakComment; set => Set(ref m_BreakComment, value); }

        public UserStatistics() : base() { }
    }
}
