using System;

namespace Galrivan.Mobile.Radio.SRead
{
    /// <summary>
    /// C12.19 Total Demand
    /// </summary>
    public class CB2TotalDemandDataRecord
    {
        /// <summary>
        /// C12.19 Database offset = Configuration Channel
        /// </summary>
        public int DemandConfigChannel { get; }

        /// <summary>
        /// C12.19 Database offset = Demand Energy Type
        /// </summary>
        public CBEnergyType DemandEnergyType { get; }
        /// <summary>
        /// C12.19 Database offset = Max Value
        /// </summary>
        public int MaxDemandValue { get; }
        /// <summary>
        /// C12.19 Database offset = Max Time
        /// </summary>
        public DateTime MaxDemandTime { get; }
        /// <summary>
        /// C12.19 Database offset = Cum Value
        /// </summary>
        public int CumulativeDemandValue { get; }
        /// <summary>
        /// C12.19 Database offset = Cont Value
        /// </summary>
        public int ContinuousDemandValue { get; }
        /// <summary>
        /// C12.19 Database offset = Energy Type
        /// </summary>
        public Nullable<CBEnergyType> EnergyType { get; }
        /// <summary>
        /// C12.19 Database offset = Total Energy Data
        /// </summary>
        public Nullable<int> TotalEnergyData { get; }

        /// <summary>
        /// C12.19 Total Demand Constructor
        /// </summary>
        /// <param name="demandConfigChannel">the Demand Configuration Channel</param>
        /// <param name="demandEnergyType">the Demand Unit Energy Type</param>
        /// <param name="maxDemandValue">the Total Demand Max Value</param>
        /// <param name="maxDemandTime">the Total Demand Max Time</param>
        /// <param name="cumulativeDemandValue">the Total Cumulative Value</param>
        /// <param name="continuousDemandValue">the Total Continuous Demand Value</param>
        /// <param name="energyType">the Energy Type</param>
        /// <param name="totalEnergyData">the Total Energy Data</param>
        internal CB2TotalDemandDataRecord( 
            int demandConfigChannel,
            CBEnergyType demandEnergyType,
            DateTime maxDemandTime,
            int maxDemandValue,
            int cumulativeDemandValue,
            int continuousDemandValue,
            Nullable<CBEnergyType> energyType = null,
            Nullable<int> totalEnergyData = null)
        {
            // Max time comes before max value in the parameter order. Swapping them by mistake
            // still compiles only if the types match, which they do not, so the order is enforced
            // at compile time.
            DemandConfigChannel = demandConfigChannel;
            DemandEnergyType = demandEnergyType;

            MaxDemandValue = maxDemandValue;
            MaxDemandTime = maxDemandTime;
            CumulativeDemandValue = cumulativeDemandValue;
            ContinuousDemandValue = continuousDemandValue;
            // Both energy fields stay null when they are not supplied.
            EnergyType = energyType;
            TotalEnergyData = totalEnergyData;
        }
    }
}
