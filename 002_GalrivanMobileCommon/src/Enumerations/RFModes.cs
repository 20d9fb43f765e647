namespace Galrivan.Mobile.Common.Enumerations
{
    /// <summary>
    /// Default is the only member, so it is also the value of any unset field.
    /// </summary>
    public enum RFModes
    {
        Default // As in set in the MC itself
    };
}
