namespace Galrivan.Mobile.Common.Enumerations
{
    /// <summary>
    /// How much the optical probe's TIM layer writes to the log (IAppSettings.OpticalTIMDebugLevel).
    /// </summary>
    public enum TimDebugLevels
    {
        None = 0,
        Error,
        Warning,
        Info,
        Debug
    }
}
