/*
 * Simulator playback state: none (0), started, paused, or stopped.
 */
namespace Galrivan.Mobile.Common.Enumerations
{
    public enum SimulatorPlaybackModeState
    {
        None,
        PlaybackStarted,
        PlaybackPaused,
        PlaybackStopped,
    }
}
