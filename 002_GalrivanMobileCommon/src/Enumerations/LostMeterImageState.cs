namespace Galrivan.Mobile.Common.Enumerations
{
    public enum LostMeterImageState
    {
        /// <summary>
        /// The Group states repeat Hot to Cold in the same order, so GroupHot - Hot = 9 for each
        /// pair.
        /// </summary>
        Hot = 0,
        Warm,
        LukeWarm,
        LukeCool,
        Cool,
        Cold,
        Heard,
        Estimated,
        Located,
        GroupHot,
        GroupWarm,
        GroupLukeWarm,
        GroupLukeCool,
        GroupCool,
        GroupCold,
        /// <summary>
        /// A tracking pin's state: the meter's state (a heard meter's reading received is Heard)
        /// while its endpoint transmits or once its reading came in; Multiple_* for a pin grouping
        /// several reads.
        /// </summary>
        Normal_Transmitting,
        Located_Transmitting,
        Estimated_Transmitting,
        Located_ReadingReceived,
        Estimated_ReadingReceived,
        Multiple_Normal_Transmitting,
        Multiple_Located_Transmitting,
        Multiple_Estimated_Transmitting,
        Multiple_Normal_ReadingReceived,
        Multiple_Located_ReadingReceived,
        Multiple_Estimated_ReadingReceived
    }
}
