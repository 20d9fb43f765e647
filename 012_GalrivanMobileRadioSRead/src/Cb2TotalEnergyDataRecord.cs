namespace Galrivan.Mobile.Radio.SRead
{
    /// <summary>
    /// C12.19 Total Energy
    /// </summary>
    public class CB2TotalEnergyDataRecord
    {
        /// <summary>
        /// C12.19 Database offset = Energy Configuration Channel
        /// </summary>
        public int EnergyConfigurationChannel { get; }

        /// <summary>
        /// C12.19 Database offset = Energy Unit Code
        /// </summary>
        public CBEnergyType EnergyUnitCode { get; }
        /// <summary>
        /// C12.19 Database offset = Total Value
        /// </summary>
        public int TotalEnergyValue { get; }

        /// <summary>
        /// C12.19 Time of Use Energy Constructor
        /// </summary>
        /// <param name="energyConfigurationChannel">Demand Configuration Channel</param>
        /// <param name="energyUnitCode">Demand Energy Unit Code</param>
        /// <param name="totalEnergyValue">total energy for current season</param>
        internal CB2TotalEnergyDataRecord(
            int energyConfigurationChannel,
            CBEnergyType energyUnitCode,
            int totalEnergyValue)
        {
            // The constructor only stores values, with no scaling applied.
            EnergyConfigurationChannel = energyConfigurationChannel;
            EnergyUnitCode = energyUnitCode;

            TotalEnergyValue = totalEnergyValue;
        }
    }
}
