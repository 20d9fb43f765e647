using GalaSoft.MvvmLight.Ioc;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Repository;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Data
{
    /// <summary>
    /// One row of the meter list: a read-only projection of Route, Customer, Meter and MeterSession
    /// filled by the repository's list and search query (the column aliases of that query are the
    /// property names). The full records are loaded on first use.
    /// </summary>
    public class MeterSessionInfoProxy : AzureTableEntityBase
    {
        private MeterSession m_MeterSession;
        private Meter m_Meter;
        private Customer m_Customer;
        private double? m_DistanceToReader;

        public string RouteId { get; set; }
        public string DisplayId { get; set; }
        public string FileId { get; set; }
        public ReadCodeType ReadCode { get; set; }
        public ReadConditionType ReadCondition { get; set; }
        public string FullName { get; set; }
        public string FullAddress { get; set; }
        public string MeterNumber { get; set; }
        public string MeterSessionId { get; set; }
        public string CustomerId { get; set; }
        public string MeterId { get; set; }
        public int GalrivanSequenceNumber { get; set; }
        public string Prompt { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public bool NewServiceFlag { get; set; }
        public uint EndpointId { get; set; }
        public MeterCategoryType MeterCategory { get; set; }
        public int CarrierFrequency { get; set; }
        public int MeterSessionReadOrder { get; set; }
        public int MeterSessionSequenceNumber { get; set; }
        public int MeterSessionProcessedOrder { get; set; }
        public WakeupToneType WakeupTone { get; set; }
        public ReadMethod ReadMethod { get; set; }
        public bool HasTamper { get; set; }
        public bool HasMultiOutput { get; set; }
        public string ListOfAlerts { get; set; }
        public long ReadTime { get; set; }
        public MeterReadStatus MeterReadStatus { get; set; }
        public bool HasOutstandingRequiredAdvancedAMRs { get; set; }
        public bool HasOutstandingPrompted { get; set; }
        public bool HasOutstandingExtended { get; set; }

        /// <summary>
        /// The read status the list shows (the query's MeterReadStatus).
        /// </summary>
        public MeterReadStatus ReadStatus => MeterReadStatus;

        /// <summary>
        /// The route's display id and file id, as its route shows them (Route.DisplayRouteIdFileId).
        /// </summary>
        public string DisplayRouteIdFileId => DisplayId + FileId;

        /// <summary>
        /// The endpoint id as shown; empty when the meter has no endpoint.
        /// </summary>
        public string DisplayEndpointId => EndpointId == 0 ? string.Empty : EndpointId.ToString();

        /// <summary>
        /// Distance from the reader's position, set by the map and drive-by code; null when unknown.
        /// </summary>
        public double? DistanceToReader
        {
            get => m_DistanceToReader;
            set => Set(ref m_DistanceToReader, value);
        }

        public MeterSession MeterSession => m_MeterSession ?? (m_MeterSession = Repository.GetMeterSession(MeterSessionId));

        public Meter Meter => m_Meter ?? (m_Meter = Repository.GetMeter(MeterId));

        public Customer Customer => m_Customer ?? (m_Customer = Repository.GetCustomer(CustomerId));

        /// <summary>
        /// Drops the loaded session, meter and customer, so the next use reads them again.
        /// </summary>
        public void ForceMeterSessionRefresh()
        {
            m_MeterSession = null;
            m_Meter = null;
            m_Customer = null;
        }

        private IRepository Repository => m_Repository ?? (m_Repository = SimpleIoc.Default.GetInstance<IRepository>());
    }
}
