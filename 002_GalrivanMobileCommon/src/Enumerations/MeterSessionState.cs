/*
 * States a meter session can be in: unread, read, skipped, group and alarm forms, with priority
 * and two-way variants. Values are sequential, and the trailing comments give each number.
 */
namespace Galrivan.Mobile.Common.Enumerations
{
    /// <summary>
    /// The default value is Unread (0), not NotSet; Interim and NotSet continue the sequence at 19
    /// and 20.
    /// </summary>
    public enum MeterSessionState
    {
        Unread, // 0
        UnreadPriority, // 1
        UnreadManual, // 2
        UnreadPassbyMeter, // 3
        UnreadPriorityManual, // 4
        UnreadRequired2Way, // 5
        UnreadPriorityRequired2Way, // 6
        UnreadRequiredExtended2Way, // 7
        UnreadPriorityRequiredExtended2Way, // 8
        Read, // 9
        Skipped, // 10
        ReadGroup, // 11
        UnreadGroup, // 12
        UnreadGroupOnlyPassbyMeters, // 13
        UnreadPriorityGroup, // 14
        UnreadGroupRequired2Way, // 15
        UnreadPriorityGroupRequired2Way, // 16
        ReadAlarm, // 17
        ReadGroupAlarm, // 18
        /// <summary>
        /// A read that is only partly done.
        /// </summary>
        Interim = 19,
        /// <summary>
        /// No state to show.
        /// </summary>
        NotSet = 20
    }
}
