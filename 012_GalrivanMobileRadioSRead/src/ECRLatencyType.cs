namespace Galrivan.Mobile.Radio.SRead
{
    /// <summary>
    /// Error Condition Resolution (ECR) Latency Time
    /// </summary>
    public enum EcrLatencyType : byte
    {
        /// <summary>
        /// 0xFF marks an invalid latency, outside the 0-3 range.
        /// </summary>
        Latency_5_Minutes = 0,
        Latency_15_Minutes = 1,
        Latency_1_Hour = 2,
        Latency_6_Hours = 3,
        Latency_Invalid = 0xFF
    }
}
