namespace Galrivan.Mobile.Radio.SRead
{
    /// <summary>   Valve Status Enumerations.  Made public this enumeration. </summary>

    public enum GGRDValveStatus
    {
        /// <summary>   Valve Open. </summary>
        ValveOpen = 0x18,
        /// <summary>   Valve Closed. </summary>
        ValveClosed = 0x00,
        /// <summary>   Valve Armed Can Be Opened. </summary>
        ValveArmedCanBeOpened = 0x08,
        /// <summary>   Unknown. </summary>
        ValveStatusUnknown = 0x10,
    }
}
