using System;

namespace Galrivan.Mobile.Radio.SRead
{
    /// <summary>
    /// C12.19 Time Of Use Demand - TOU
    /// </summary>
    public class CB2TimeOfUseDemandDataRecord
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
        /// C12.19 Database offset = Total Max
        /// </summary>
        public int MaxTotalDemandValue { get; }

        /// <summary>
        /// C12.19 Database offset = Total Mtime
        /// </summary>
        public DateTime MaxTotalDemandTime { get; }

        /// <summary>
        /// C12.19 Database offset = Total Cum
        /// </summary>
        public int TotalCumulativeDemandValue { get; }

        /// <summary>
        /// C12.19 Database offset = Total Cont
        /// </summary>
        public int TotalContinuousDemandValue { get; }

        /// <summary>
        /// C12.19 Database offset = Rate A Max
        /// </summary>
        public int RateA_MaxDemandValue { get; }

        /// <summary>
        /// C12.19 Database offset = Rate A Cum
        /// </summary>
        public int RateA_CumulativeDemandValue { get; }

        /// <summary>
        /// C12.19 Database offset = Rate A Cont
        /// </summary>
        public int RateA_ContinuousDemandValue { get; }

        /// <summary>
        /// C12.19 Database offset = Rate B Max
        /// </summary>
        public int RateB_MaxDemandValue { get; }

        /// <summary>
        /// C12.19 Database offset = Rate B Cum
        /// </summary>
        public int RateB_CumulativeDemandValue { get; }

        /// <summary>
        /// C12.19 Database offset = Rate B Cont
        /// </summary>
        public int RateB_ContinuousDemandValue { get; }

        /// <summary>
        /// C12.19 Database offset = Rate C Max
        /// </summary>
        public int RateC_MaxDemandValue { get; }

        /// <summary>
        /// C12.19 Database offset = Rate C Cum
        /// </summary>
        public int RateC_CumulativeDemandValue { get; }

        /// <summary>
        /// C12.19 Database offset = Rate C Cont
        /// </summary>
        public int RateC_ContinuousDemandValue { get; }

        /// <summary>
        /// C12.19 Database offset = Rate D Max
        /// </summary>
        public int RateD_MaxDemandValue { get; }

        /// <summary>
        /// C12.19 Database offset = Rate D Cum
        /// </summary>
        public int RateD_CumulativeDemandValue { get; }

        /// <summary>
        /// C12.19 Database offset = Rate D Cont
        /// </summary>
        public int RateD_ContinuousDemandValue { get; }

        /// <summary>
        /// C12.19 Database offset = Energy Type
        /// </summary>
        public Nullable<CBEnergyType> EnergyType { get; }

        /// <summary>
        /// C12.19 Database offset = Total Energy Data
        /// </summary>
        public Nullable<int> TotalEnergyData { get; }

        /// <summary>
        /// C12.19 Time of Use Demand Constructor
        /// </summary>
        /// <param name="demandConfigChannel">Demand Config Channel</param>
        /// <param name="demandEnergyType">Demand Energy Type</param>
        /// <param name="maxTotalDemandValue">max total demand value</param>
        /// <param name="maxTotalDemandTime">max total demand time</param>
        /// <param name="totalCumulativeDemandValue">total cumulative demand value</param>
        /// <param name="totalContinuousDemandValue">total continuous demand value</param>
        /// <param name="rateA_MaxDemandValue">rate A max demand value</param>
        /// <param name="rateA_CumulativeDemandValue">rate A cumulative demand value</param>
        /// <param name="rateA_ContinuousDemandValue">rate A continuous demand value</param>
        /// <param name="rateB_MaxDemandValue">rate B max demand value</param>
        /// <param name="rateB_CumulativeDemandValue">rate B cumulative demand value</param>
        /// <param name="rateB_ContinuousDemandValue">rate B continuous demand value</param>
        /// <param name="rateC_MaxDemandValue">rate C max demand value</param>
        /// <param name="rateC_CumulativeDemandValue">rate C cumulative demand value</param>
        /// <param name="rateC_ContinuousDemandValue">rate C continuous demand value</param>
        /// <param name="rateD_MaxDemandValue">rate D max demand value</param>
        /// <param name="rateD_CumulativeDemandValue">rate D cumulative demand value</param>
        /// <param name="rateD_ContinuousDemandValue">rate D continuous demand value</param>
        /// <param name="energyType">energy type</param>
        /// <param name="totalEnergyData">total energy data</param>
        internal CB2TimeOfUseDemandDataRecord(
            int demandConfigChannel,
            CBEnergyType demandEnergyType,
            DateTime maxTotalDemandTime,
            int maxTotalDemandValue,
            int totalCumulativeDemandValue,
            int totalContinuousDemandValue,
            int rateA_MaxDemandValue,
            int rateA_CumulativeDemandValue,
            int rateA_ContinuousDemandValue,
            int rateB_MaxDemandValue,
            int rateB_CumulativeDemandValue,
            int rateB_ContinuousDemandValue,
            int rateC_MaxDemandValue,
            int rateC_CumulativeDemandValue,
            int rateC_ContinuousDemandValue,
            int rateD_MaxDemandValue,
            int rateD_CumulativeDemandValue,
            int rateD_ContinuousDemandValue,
            Nullable<CBEnergyType> energyType = null,
            Nullable<int> totalEnergyData = null) 
        {
            // The constructor only stores values. Max time comes before max value in the argument
            // list, while the properties list them the other way round, so callers must pass
            // arguments in parameter order.
            DemandConfigChannel = demandConfigChannel;
            DemandEnergyType = demandEnergyType;

            MaxTotalDemandValue = maxTotalDemandValue;
            MaxTotalDemandTime = maxTotalDemandTime;
            TotalCumulativeDemandValue = totalCumulativeDemandValue;
            TotalContinuousDemandValue = totalContinuousDemandValue;

            RateA_MaxDemandValue = rateA_MaxDemandValue;
            RateA_CumulativeDemandValue = rateA_CumulativeDemandValue;
            RateA_ContinuousDemandValue = rateA_ContinuousDemandValue;

            RateB_MaxDemandValue = rateB_MaxDemandValue;
            RateB_CumulativeDemandValue = rateB_CumulativeDemandValue;
            RateB_ContinuousDemandValue = rateB_ContinuousDemandValue;

            RateC_MaxDemandValue = rateC_MaxDemandValue;
            RateC_CumulativeDemandValue = rateC_CumulativeDemandValue;
            RateC_ContinuousDemandValue = rateC_ContinuousDemandValue;

            RateD_MaxDemandValue = rateD_MaxDemandValue;
            RateD_CumulativeDemandValue = rateD_CumulativeDemandValue;
            RateD_ContinuousDemandValue = rateD_ContinuousDemandValue;

            // Energy type and total energy stay null when the caller leaves them out, which marks
            // a record with no energy section.
            EnergyType = energyType;
            TotalEnergyData = totalEnergyData;
        }
    }
}
