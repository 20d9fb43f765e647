using System;
using System.Windows.Input;
using GalaSoft.MvvmLight.Ioc;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Xamarin.Forms;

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
        private bool m_IsCurrent;
        private ICommand m_NavigateAddressCommand;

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
        /// The row's meter line: the meter number, and the read prompt that tells the meter's
        /// sessions apart (e.g. "M-101 (Water)").
        /// </summary>
        public string MeterSessionLabel => string.IsNullOrEmpty(Prompt) ? MeterNumber : string.Format("{0} ({1})", MeterNumber, Prompt);

        /// <summary>
        /// Whether this is the meter session the reader is on (the model manager's current one);
        /// set by the model manager.
        /// </summary>
        public bool IsCurrent
        {
            get => m_IsCurrent;
            set
            {
                if (Set(ref m_IsCurrent, value))
                {
                    RaisePropertyChanged(nameof(BackgroundColor));
                }
            }
        }

        /// <summary>
        /// The lists mark the current meter session's row.
        /// </summary>
        public Color BackgroundColor => IsCurrent ? Color.LightBlue : Color.Default;

        /// <summary>
        /// The state the row's image shows: read (with an alarm when the meter reported a tamper or
        /// an alert), skipped, part read, or for a meter not read yet what it waits for (a prompted
        /// two-way request, a required two-way request, extended or not, a pass-by read), at high
        /// priority for a must or forced read.
        /// </summary>
        public MeterSessionState ImageState
        {
            get
            {
                switch (ReadStatus)
                {
                    case MeterReadStatus.Read:
                        return HasTamper || !string.IsNullOrEmpty(ListOfAlerts) ? MeterSessionState.ReadAlarm : MeterSessionState.Read;
                    case MeterReadStatus.Skipped:
                        return MeterSessionState.Skipped;
                    case MeterReadStatus.Partial:
                        return MeterSessionState.Interim;
                }

                ReadPriorityType priority = MeterSession?.ReadPriority ?? ReadPriorityType.Normal;
                bool highPriority = priority == ReadPriorityType.Must || priority == ReadPriorityType.Force;
                if (HasOutstandingPrompted)
                {
                    return highPriority ? MeterSessionState.UnreadPriorityManual : MeterSessionState.UnreadManual;
                }
                if (HasOutstandingRequiredAdvancedAMRs)
                {
                    if (HasOutstandingExtended)
                    {
                        return highPriority ? MeterSessionState.UnreadPriorityRequiredExtended2Way : MeterSessionState.UnreadRequiredExtended2Way;
                    }
                    return highPriority ? MeterSessionState.UnreadPriorityRequired2Way : MeterSessionState.UnreadRequired2Way;
                }
                if (priority == ReadPriorityType.PassBy)
                {
                    return MeterSessionState.UnreadPassbyMeter;
                }
                return highPriority ? MeterSessionState.UnreadPriority : MeterSessionState.Unread;
            }
        }

        /// <summary>
        /// The icon of the row's map button.
        /// </summary>
        public ImageSource DriveToIcon => ImageSourceHelper.DriveToIcon;

        /// <summary>
        /// The row's map button: opens the phone's map on the address given (the row's address).
        /// </summary>
        public ICommand NavigateAddressCommand => m_NavigateAddressCommand ?? (m_NavigateAddressCommand = new Command<string>(NavigateAddress));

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

        /// <summary>
        /// Opens the address in the phone's map application (Android's geo: address search); a row with no address opens nothing.
        /// </summary>
        private static void NavigateAddress(string address)
        {
            if (string.IsNullOrWhiteSpace(address))
            {
                return;
            }
            Device.OpenUri(new Uri("geo:0,0?q=" + Uri.EscapeDataString(address)));
        }

        private IRepository Repository => m_Repository ?? (m_Repository = SimpleIoc.Default.GetInstance<IRepository>());
    }
}
