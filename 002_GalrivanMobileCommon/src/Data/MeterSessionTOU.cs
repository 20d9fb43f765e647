using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Extensions;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Radio.SRead;
using SQLite;

namespace Galrivan.Mobile.Common.Data
{
    /// <summary>
    /// One read item for a meter in a session, holding its channel, dial and decimal layout,
    /// multiplier and whether it is required. Each setter raises change notification, so bound
    /// views refresh when a value is edited.
    /// </summary>
    public class MeterSessionTOU : AzureTableEntityBase, IRouteTable
    {
        /// <summary>
        /// Backing member for the MeterSessionInputId property.
        /// </summary>
        private string m_MeterSessionInputId;

        /// <summary>
        /// Backing member for the RouteId property.
        /// </summary>
        private string m_RouteId;

        /// <summary>
        /// Backing member for the MeterId property.
        /// </summary>
        private string m_MeterId;     
     
        /// <summary>
        /// Member for the CollectManuallyIfProbeFails property.
        /// </summary>
        private bool m_CollectManuallyIfProbeFails;
        
        /// <summary>
        /// Backing member for the ChannelNumber property.
        /// </summary>
        private int m_ChannelNumber;

        /// <summary>
        /// Member for the HHFFieldPosition property.
        /// </summary>
        private int m_HHFFieldPosition;
 
        /// <summary>
        /// Backing member for the TIMTagNumber property.
        /// </summary>
        private int m_TIMTagNumber;

        /// <summary>
        /// Member for the DateTimeIndicator property.
        /// </summary>
        private int m_DateTimeIndicator;

        /// <summary>
        /// Member for the RequiredReadItem property.
        /// </summary>
        private bool m_RequiredReadItem;

        /// <summary>
        /// Member for the MeterNumber property.
        /// </summary>
        private string m_MeterNumber;

        /// <summary>
        /// Member for the NumberDials property.
        /// </summary>
        private int m_NumberDials;

        /// <summary>
        /// Member for the NumberDecimals  property.
        /// </summary>
        private int m_NumberDecimals;

        /// <summary>
        /// Member for the ConstantMultiplier property.
        /// </summary>
        private double m_ConstantMultiplier;

        /// <summary>
        /// Member for the IsMainReading property.
        /// </summary>
        private bool m_IsMainReading;
    

        /// <summary>
        /// Initializes a new instance of the MeterSessionTOU class.
        /// </summary>
        public MeterSessionTOU()            
        {
        }

        /// <summary>
        /// Gets or sets the MeterSessionInputId property.
        /// </summary>
        public string MeterSessionInputId 
        {
            get => m_MeterSessionInputId;

            set => Set(ref m_MeterSessionInputId, value);
        }

        /// <summary>
        /// Gets or sets the RouteId property.
        /// </summary>
        public string RouteId 
        {
            get => m_RouteId;

            set => Set(ref m_RouteId, value);
        }

        /// <summary>
        /// Gets or sets the MeterId property.
        /// </summary>
        public string MeterId 
        {
            get => m_MeterId;

            set => Set(ref m_MeterId, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the user is required
        /// to manually collect if the probe fails to get reads.
        /// </summary>
        public bool CollectManuallyIfProbeFails
        {
            // When true and the probe gets no reads, the user must enter this item by hand instead
            // of skipping it.
            get => m_CollectManuallyIfProbeFails;

            set => Set(ref m_CollectManuallyIfProbeFails, value);
        }

        /// <summary>
        /// Gets or sets the ChannelNumber property.
        /// </summary>
        public int ChannelNumber 
        {
            get => m_ChannelNumber;

            set => Set(ref m_ChannelNumber, value);
        }

        /// <summary>
        /// Gets or sets the HHFFieldPosition property.
        /// </summary>
        public int HHFFieldPosition 
        {
            get => m_HHFFieldPosition;

            set => Set(ref m_HHFFieldPosition, value);
        }

        /// <summary>
        /// Gets or sets the TIMTagNumber property.
        /// </summary>
        public int TIMTagNumber
        {
            get => m_TIMTagNumber;

            set => Set(ref m_TIMTagNumber, value);
        }

        /// <summary>
        /// Gets or sets the DateTimeIndicator property.
        /// </summary>
        public int DateTimeIndicator
        {
            get => m_DateTimeIndicator;

            set => Set(ref m_DateTimeIndicator, value);
        }
       

        /// <summary>
        /// Gets or sets the RequiredReadItem property.
        /// </summary>
        public bool RequiredReadItem
        {
            // Marks an item that must have a value; the IsMainReading flag is separate and says
            // nothing about whether the item is required.
            get => m_RequiredReadItem;

            set => Set(ref m_RequiredReadItem, value);
        }

        /// <summary>
        /// Gets or sets the MeterNumber property.
        /// </summary>
        public string MeterNumber
        {
            get => m_MeterNumber;

            set => Set(ref m_MeterNumber, value);
        }

        /// <summary>
        /// Gets or sets the NumberDials property.
        /// </summary>
        public int NumberDials
        {
            // NumberDials and NumberDecimals together describe the width of the reading; they are
            // plain values and are not checked against each other here.
            get => m_NumberDials;

            set => Set(ref m_NumberDials, value);
        }

        /// <summary>
        /// Gets or sets the NumberDecimals property. 
        /// </summary>
        public int NumberDecimals
        {
            get => m_NumberDecimals;

            set => Set(ref m_NumberDecimals, value);
        }

        /// <summary>
        /// Gets or sets the ConstantMultiplier property.
        /// </summary>
        public double ConstantMultiplier
        {
            get => m_ConstantMultiplier;

            set => Set(ref m_ConstantMultiplier, value);
        }

        /// <summary>
        /// Gets or sets the IsMainReading.
        /// </summary>
        public bool IsMainReading
        {
            get => m_IsMainReading;

            set => Set(ref m_IsMainReading, value);
        }

       
    }
}
