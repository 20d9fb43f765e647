using System;
using System.Collections.Generic;

namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
    /// <summary>
    /// The standard sorted list assumes a 1:1 mapping in the key values so it will return no dates are the same.
    /// </summary>
    internal class SortedListComparer<TKey> : IComparer<TKey>
        where TKey : IComparable
    {
        /// <summary>
        /// Never returns 0, so equal keys sort as greater and both are kept. Compare(a, a) returns
        /// 1, so a lookup by key does not find a match.
        /// </summary>
        public int Compare(TKey x, TKey y)
        {
            int result = x.CompareTo(y);
            if (result == 0)
                return 1;   // Handle equality as being greater. Note that this will void the dictionary's uniquiness.
            else
                return result;
        }
    }
}
