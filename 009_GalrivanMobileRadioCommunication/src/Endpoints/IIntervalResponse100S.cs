using System.Collections;
using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.Endpoints
{
    /// <summary>
    /// Base internal of interval responses for 100S
    /// </summary>
    public interface IIntervalResponse100S : IIntervalResponse, IEnumerable
    {
        /// <summary>
        /// Count rate
        /// </summary>
        CountRate CountRate { get; }

        /// <summary>
        /// Tamper pressure compensation
        /// </summary>
        uint PressureCompensation { get; }
    }
}
