namespace Galrivan.Mobile.Radio.Communication.SRead.Endpoints
{
    /// <summary>
    /// Interface for object that supports extended types
    /// </summary>
    public interface ISupportExtendedTypes
    {
        /// <summary>
        /// Extended type
        /// </summary>
        byte ExtendedType { get; }
    }
}
