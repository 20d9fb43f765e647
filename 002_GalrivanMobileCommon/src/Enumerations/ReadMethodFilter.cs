namespace Galrivan.Mobile.Common.Enumerations
{
    /// <summary>
    /// Read-method choice of a meter list filter.
    /// </summary>
    public enum ReadMethodFilter
    {
        None = 0,
        AllFilters,
        Elster
    }
}
