namespace Galrivan.Mobile.Radio.Communication.SRead.Buffer
{
    /// <summary>
    /// Defines a method to be called when a new element needs to be added to the dictionary.
    /// </summary>
    /// <typeparam name="TKey">Key</typeparam>
    /// <typeparam name="TValue">Value</typeparam>
    public interface ICreateValue<TKey, TValue>
    {
        /// <summary>
        /// Create a value for a given key
        /// </summary>
        /// <param name="key">key to create a value for</param>
        /// <param name="value">created value as out</param>
        /// <returns>true if the item was added to the internal dictionary</returns>
        bool CreateValue(TKey key, out TValue value);
    }
}
