/*
 * Declares three enumerations shared across the core app: radio lifecycle states,
 * location-selection modes, and the sound cues that can be played.
 */
namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    public enum RadioState
    {
        /// <summary>
        /// Undefined is the first member, so it is the value 0 and the default of an uninitialized
        /// RadioState.
        /// </summary>
        Undefined,
        Stopped,
        Stopping,
        Started,
        Starting,
    }
    public enum SelectLocationMode
    {
        Select,
        Tap,
        Undo
    }

    public enum SoundFileType
    {
        Success,
        Alert,
        Warning,
        Stop,
        Error,
        Found,
        StrongSignal,
        GoodSignal,
        WeakSignal,
        StartDriveBy,
        DriveByMissedAlert,
        PsAlarm,
        PsBleKeyChange,
        PsAtFcbmatch,
        PsAtLcdPass,
        PsAtLcdFail,
        PsSpi
    }
}
