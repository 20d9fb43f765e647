namespace Galrivan.Mobile.Field.Common.CoreApplication
{
    /// <summary>
    /// A page that releases its registrations (messenger, events) when the navigation service
    /// replaces or discards it.
    /// </summary>
    public interface ICleanUp
    {
        void CleanUp();
    }
}
