/*
 * Classifies an interval status as bad when it is one of a fixed set of error or empty statuses.
 */
using System.Collections.Generic;
using System.Linq;
using Galrivan.Mobile.Radio.Communication.SRead.Endpoints;

namespace Galrivan.Mobile.Radio.Communication.SRead
{
	public static class IntervalStatusExtensions
	{
		/// <summary>
		/// Does a linear search over the set; any status not in the list, including values added to
		/// the enum later, counts as good.
		/// </summary>
		public static bool IsBadInterval(this IntervalStatus status)
		{
			return IntervalStatusForEmptyInterval.Contains(status);
		}

		/// <summary>
		/// The list is built once, during type initialization, before IsBadInterval can first read
		/// it.
		/// </summary>
		readonly static IEnumerable<IntervalStatus> IntervalStatusForEmptyInterval = new[]
		{
			IntervalStatus.UnusedInterval,
			IntervalStatus.PositiveFlowOverflow,
			IntervalStatus.EncoderDigitError,
			IntervalStatus.CouldNotReadEncoder,
			IntervalStatus.NegativeFlowOverflow,
			IntervalStatus.CantCalculateInterval,
			IntervalStatus.Undefined,
			IntervalStatus.UnknownError,
			IntervalStatus.ReadingNotCollected,
			IntervalStatus.ADConverterError,
			IntervalStatus.DeviceNotConnected,
			IntervalStatus.NegativeDCVoltageTooLarge,
			IntervalStatus.PositiveDCVoltageTooLarge,
			IntervalStatus.VoltageErrorOutOfRange,
			IntervalStatus.VoltageNotPresent,
			IntervalStatus.Overflow
		};
	}
}
