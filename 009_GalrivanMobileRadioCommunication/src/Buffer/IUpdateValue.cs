namespace Galrivan.Mobile.Radio.Communication.SRead.Buffer
{
    /// <summary>
    /// Delegate for the TryUpdate method of a LurchTable.
    /// <para>
    /// Defines a method that is used to determine if an update should occur and 
    /// * should it replace the original?
    /// * should the item be deleted?
    /// * is the original value still present in the table?
    /// </para>
    /// </summary>
    /// <typeparam name="TKey">Key</typeparam>
    /// <typeparam name="TValue">Value</typeparam>
    /// <param name="key">key of the item to update</param>
    /// <param name="original">original value</param>
    /// <returns>True if the value should be updated</returns>
    public delegate bool KeyValuePredicate<TKey, TValue>(TKey key, TValue original);


    /// <summary>
    /// Defines a method to be used during an Update operation
    /// </summary>
    /// <typeparam name="TKey">key of the item to update</typeparam>
    /// <typeparam name="TValue">original value</typeparam>
    /// <param name="key">key to update value for</param>
    /// <param name="original">original item</param>
    /// <returns>updated value</returns>
    public delegate TValue KeyValueUpdate<TKey, TValue>(TKey key, TValue original);

    /// <summary>
    /// Update a value for a given key
    /// </summary>
    /// <typeparam name="TKey">Key</typeparam>
    /// <typeparam name="TValue">Value</typeparam>
    public interface IUpdateValue<TKey, TValue>
    {
        /// <summary>
        /// UpdateValue method is called when trying to update an element in the 
        /// internal dictionary
        /// <para>
        /// Update can fail for a number of reasons, including:
        /// * If the internal dictionary doesn't contain the key.
        /// * If the delegate is specified and returns false.
        /// </para>
        /// </summary>
        /// <param name="key">key to update value for</param>
        /// <param name="value">the updated value</param>
        /// <returns>true if the item was updated in the internal dictionary</returns>
        bool UpdateValue(TKey key, ref TValue value);
    }
}
