using Galrivan.Mobile.Services.Reading;
using System.Threading.Tasks;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Optical
{
    /// <summary>
    /// The optical service, the program on the device that drives the optical probe, as the platform
    /// reaches it.
    /// </summary>
    public interface IOpticalService
    {
        /// <summary>
        /// Gives the probe its parameters; the result's code is 0 when every step passed, and its
        /// parameters come back with the return codes and what the probe read. Throws
        /// OpticalServiceConnectionException when the service cannot be reached.
        /// </summary>
        Task<OpticalProbeResult> ProbeMeter(OpticalProbeParameters parameters);
    }
}
