namespace Galrivan.Mobile.Radio.SRead
{
    /// <summary>
    /// Represents the Time Of Use Energy Data Records
    /// </summary>
    public class CB2TimeOfUseEnergyDataRecord
    {
        /// <summary>
        /// C12.19 Database offset = Configuration Channel
        /// </summary>
        public int EnergyConfigurationChannel { get; }

        /// <summary>
        /// C12.19 Database offset = Energy Unit Code
        /// </summary>
        public CBEnergyType EnergyUnitCode { get; }
        /// <summary>
        /// C12.19 Database offset = Total Current
        /// </summary>
        public int TotalEnergyForCurrentSeasonValue { get; }
        /// <summary>
        /// C12.19 Database offset = Rate A Current
        /// </summary>
        public int RateACurrentValue { get; }
        /// <summary>
        /// C12.19 Database offset = Rate B Current
        /// </summary>
        public int RateBCurrentValue { get; }
        /// <summary>
        /// C12.19 Database offset = Rate C Current
        /// </summary>
        public int RateCCurrentValue { get; }
        /// <summary>
        /// C12.19 Database offset = Rate D Current
        /// </summary>
        public int RateDCurrentValue { get; }
        /// <summary>
        /// C12.19 Database offset = Total Current
        /// </summary>
        public int TotalAtEndOfPreviousSeason { get; }
        /// <summary>
        /// C12.19 Database offset = Rate A Last Full
        /// </summary>
        public int RateATotalAtEndOfPreviousSeason { get; }
        /// <summary>
        /// C12.19 Database offset = Rate B Last Full
        /// </summary>
        public int RateBTotalAtEndOfPreviousSeason { get; }
        /// <summary>
        /// C12.19 Database offset = Rate C Last Full
        /// </summary>
        public int RateCTotalAtEndOfPreviousSeason { get; }
        /// <summary>
        /// C12.19 Database offset = Rate D Last Full
        /// </summary>
        public int RateDTotalAtEndOfPreviousSeason { get; }

        /// <summary>
        /// C12.19 Time of Use Energy Constructor
        /// </summary>
        /// <param name="energyConfigurationChannel">Demand Configuration Channel</param>
        /// <param name="energyUnitCode">Demand Energy Unit Code</param>
        /// <param name="totalEnergyForCurrentSeasonValue">total energy for current season</param>
        /// <param name="rateACurrentValue">rate A current value</param>
        /// <param name="rateBCurrentValue">rate B current value</param>
        /// <param name="rateCCurrentValue">rate C current value</param>
        /// <param name="rateDCurrentValue">rate D current value</param>
        /// <param name="totalAtEndOfPreviousSeason">total at end of previous season</param>
        /// <param name="rateATotalAtEndOfPreviousSeason">rate A total at end of previous season</param>
        /// <param name="rateBTotalAtEndOfPreviousSeason">rate B total at end of previous season</param>
        /// <param name="rateCTotalAtEndOfPreviousSeason">rate C total at end of previous season</param>
        /// <param name="rateDTotalAtEndOfPreviousSeason">rate D total at end of previous season</param>
        internal CB2TimeOfUseEnergyDataRecord(
            int energyConfigurationChannel,
            CBEnergyType energyUnitCode,
            int totalEnergyForCurrentSeasonValue,
            int rateACurrentValue,
            int rateBCurrentValue,
            int rateCCurrentValue,
            int rateDCurrentValue,
            int totalAtEndOfPreviousSeason,
            int rateATotalAtEndOfPreviousSeason,
            int rateBTotalAtEndOfPreviousSeason,
            int rateCTotalAtEndOfPreviousSeason,
            int rateDTotalAtEndOfPreviousSeason) {

            // The constructor only stores values, with no conversion or range checking.
            EnergyConfigurationChannel = energyConfigurationChannel;
            EnergyUnitCode = energyUnitCode;

            TotalEnergyForCurrentSeasonValue = totalEnergyForCurrentSeasonValue;

            RateACurrentValue = rateACurrentValue;
            RateBCurrentValue = rateBCurrentValue;
            RateCCurrentValue = rateCCurrentValue;
            RateDCurrentValue = rateDCurrentValue;

            // The property comment says Total Current, but this value is assigned from the
            // previous-season total parameter.
            TotalAtEndOfPreviousSeason = totalAtEndOfPreviousSeason;

            RateATotalAtEndOfPreviousSeason = rateATotalAtEndOfPreviousSeason;
            RateBTotalAtEndOfPreviousSeason = rateBTotalAtEndOfPreviousSeason;
            RateCTotalAtEndOfPreviousSeason = rateCTotalAtEndOfPreviousSeason;
            RateDTotalAtEndOfPreviousSeason = rateDTotalAtEndOfPreviousSeason;
        }
    }
}
