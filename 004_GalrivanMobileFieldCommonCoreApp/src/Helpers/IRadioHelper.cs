using System.Threading.Tasks;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Field.Common.CoreApplication.Events;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    /// <summary>
    /// The boolean checks come in three pairs: broken radio mode, active routes with RF reads, and
    /// valid frequency. StartRadio runs each one unless its flag is false, and each flag defaults
    /// to true, so passing false skips that guard on purpose. Every check returns false to stop the
    /// start, and callers should not turn the radio on after a false result. CancelRadio only
    /// issues the cancel command. FinishCancelRadioAsync then completes the cancel steps in a fixed
    /// order for the CancelReadAnyEvent it is given, so it should follow a cancel rather than
    /// replace it.
    /// </summary>
    public interface IRadioHelper
    {
            /// <summary>
            /// Ensures that the radio is configured and ready to go.
            /// </summary>
            /// <returns>true if we're ready to read via radio, false otherwise</returns>
            Task<bool> IsRadioConfigured();

            /// <summary>
            /// Checks for broken radio mode on the device.
            /// </summary>
            /// <returns>true if setup passes, false otherwise</returns>
            System.Threading.Tasks.Task<bool> BrokenRadioModeCheckWithOverride();

            /// <summary>
            /// Checks to make sure that we don't try to run a radio command with invalid frequencies
            /// </summary>
            /// <returns>true if setup passes, false otherwise</returns>
            System.Threading.Tasks.Task<bool> ValidFrequencyCheckWithOverride(RadioCommandMode mode);

            /// <summary>
            /// Start up the radio for this mode.
            /// </summary>
            /// <returns>true if OK to proceed, false otherwise</returns>
            Task<bool> ExecuteAsync(RadioCommandMode requestedMode);

            /// <summary>
            /// Check for Active routes which contain RF reads
            /// </summary>
            /// <returns>true if OK to proceed, false otherwise</returns>
            System.Threading.Tasks.Task<bool> ActiveRoutesWithRFReadsCheckWithOverride();

            /// <summary>
            /// Executes the radio start command and ensures that each of the commands have been executed successfully.
            /// </summary>
            /// <param name="mode">The commandMode at the time of calling StartRadio</param>
            /// <param name="checkBrokenRadioMode">True if we should check for BrokenRadioMode, otherwise False</param>
            /// <param name="checkActiveRoutesWithRF">True if we should check for active routes with RF reads, otherwise False</param>
            /// <param name="checkValidFrequency">True if we should check for valid frequency groups, otherwise False</param>
            /// <returns>A value indicating whether or not the device was turned on.</returns>
            Task<bool> StartRadio(RadioCommandMode mode, bool checkBrokenRadioMode = true,
                bool checkActiveRoutesWithRF = true, bool checkValidFrequency = true);

            /// <summary>
            /// Executes the radio cancel command
            /// </summary>
            void CancelRadio();

            /// <summary>
            /// Executes the necessary methods in the desired order
            /// </summary>
            /// <param name="e">Event Argument for <see cref="CancelReadAnyEvent"/></param>
            Task FinishCancelRadioAsync(CancelReadAnyEvent e);
    }
}
