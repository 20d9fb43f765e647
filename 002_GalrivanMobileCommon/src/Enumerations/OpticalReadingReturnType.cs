namespace Galrivan.Mobile.Common.Enumerations
{
    /// <summary>
    /// Outcome of an optical probe read (IOpticalReadingService.ReadOpticalMeter).
    /// </summary>
    public enum OpticalReadingReturnType
    {
        Success = 0,
        Failure,
        Cancelled
    }
}
