namespace Galrivan.Mobile.Radio.SRead
{
    /// <summary>
    /// Marker for the objects a radio hands its data to; the SRead radio's provider is ISReadRadioDataProvider.
    /// </summary>
    public interface IRadioDataProvider
    {
    }
}
