namespace Galrivan.Mobile.Radio.Communication.SRead.Buffer
{
    /// <summary>
    /// Remove a value for a given key
    /// </summary>
    /// <typeparam name="TKey">Key</typeparam>
    /// <typeparam name="TValue">Value</typeparam>
    public interface IRemoveValue<TKey, TValue>
    {
        /// <summary>
        /// RemoveValue method is called when trying to remove an element from the
        /// internal dictionary
        /// <para>
        /// Remove can fail for a number of reasons, including:
        /// * If the internal dictionary doesn't contain the key.
        /// * If the delegate is specified and returns false.
        /// </para>
        /// </summary>
        /// <param name="key">key to remove a value for</param>
        /// <param name="value">value to remove</param>
        /// <returns>true if the item was removed from the internal dictionary</returns>
        bool RemoveValue(TKey key, TValue value);
    }
}
