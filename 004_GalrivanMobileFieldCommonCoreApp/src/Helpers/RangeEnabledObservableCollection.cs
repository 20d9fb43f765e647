using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    /// <summary>
    /// This Class of ObservableCollection is used to stop the notification until all the items are added to the list.
    /// </summary>
    /// <typeparam name="T"></typeparam>

    public class RangeEnabledObservableCollection<T> : ObservableCollection<T>
    {
        /// <summary>
        /// Public Constructors
        /// </summary>
        /// <param name="list"></param>

        public RangeEnabledObservableCollection() :
            base()
        { }

        /// <summary>
        /// Starts from an empty base so the items are added with a single Reset rather than one
        /// notification each.
        /// </summary>
        public RangeEnabledObservableCollection(IEnumerable<T> list) :
            base()
        {
            InsertRange(list);
        }

        /// <summary>
        /// Replaces the whole content rather than appending: existing items are cleared first.
        /// CheckReentrancy throws if this is called from inside a CollectionChanged handler.
        /// </summary>
        public void InsertRange(IEnumerable<T> items)
        {
            try
            {
                CheckReentrancy();
                Items.Clear();
                foreach (var i in items)
                {
                    Items.Add(i);
                }
                OnPropertyChanged(new PropertyChangedEventArgs("Count"));
                OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
