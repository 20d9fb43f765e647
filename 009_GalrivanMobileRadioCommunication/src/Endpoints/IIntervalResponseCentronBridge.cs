using System.Collections;
using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.Endpoints
{
    /// <summary>
    /// Base internal of interval responses for CentronBridge
    /// </summary>
    public interface IIntervalResponseCentronBridge : IIntervalResponse, IEnumerable
    {
        /// <summary>
        /// Is Phase 1 or 2
        /// </summary>
        bool IsPhase1 { get; }

        /// <summary>
        /// Whether the interval data has been signed
        /// </summary>
        bool IsIntervalDataSigned { get; }

        /// <summary>
        /// Current multipler code
        /// </summary>
        CBMultiplierCode MultiplierCode { get; }

        /// <summary>
        /// Type of energy being measured
        /// </summary>
        CBEnergyType EnergyType { get; }

        //the following Enumeration values are only available if the
        //bit definitions 'B' & 'C' are set to Frame A or B.

        /// <summary>
        /// Desired Kh of the meter
        /// </summary>
        ushort PulseConstant { get; }

        /// <summary>
        /// The oldest interval that the meter has a time change.
        /// </summary>
        short MostRecentIntervalWithTimeChange { get; }
    }
}
