namespace Galrivan.Mobile.Radio.SRead
{
	/// <summary>Types of Interval Rates</summary>
    public enum IntervalType
    {
        /// <summary>15-minute</summary>
        FifteenMinute = 2,
        /// <summary>Hourly</summary>
        Hourly = 00,
        /// <summary>Daily</summary>
        Daily = 1
    }
}
