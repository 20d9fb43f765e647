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
        GroupCold
    }
}
