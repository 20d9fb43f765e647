namespace Galrivan.Mobile.Common.Enumerations
{
    /// <summary>
    /// Sub-command of a two-way request (MeterSessionAdvancedAMR.RequestSubCommand).
    /// </summary>
    public enum AdvAMRRequestSubCommandTypes
    {
        Undefined = 0
    }
}
