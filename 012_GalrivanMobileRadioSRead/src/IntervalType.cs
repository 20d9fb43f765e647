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
        Daily = 1,
        /// <summary>Hourly intervals of a 100W table read</summary>
        TableRead100W = 3,
        /// <summary>Daily totals of a 100W</summary>
        Total100W = 4
    }
}
