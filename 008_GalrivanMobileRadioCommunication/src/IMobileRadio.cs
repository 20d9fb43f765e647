namespace Galrivan.Mobile.Radio.Communication
{
    /// <summary>
    /// Marker for radio modules; Toolbelt registers a radio under the IMobileRadio-derived
    /// interface it implements.
    /// </summary>
    public interface IMobileRadio
    {
    }
}
