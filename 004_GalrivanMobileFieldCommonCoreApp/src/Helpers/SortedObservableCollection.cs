using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Linq.Expressions;
using Galrivan.Mobile.Common.Enumerations;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{

    /// <summary>
    /// Keeps items ordered by SortParameters on every insert or set; explicit-index Insert and Move
    /// are hidden and throw, so order changes only through InsertItemAtIndex or MoveItemToTop.
    /// </summary>
    public class SortedObservableCollection<T> : ObservableCollection<T>
    {
        private bool m_SuppressNotification;
        const string _InsertErrorMessage = "Inserting and moving an item using an explicit index are not support by sorted observable collection";

        /// <summary>
        /// Any exception raised by a listener is swallowed here, so a failing binding never stops
        /// the collection change itself.
        /// </summary>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            try
            {
                if (!m_SuppressNotification)
                {
                    base.OnCollectionChanged(e);
                }
            }
            catch { } // clear for mvvm light.
        }

        public IEnumerable<SortedObservableCollectionSortParameter<T>> SortParameters;
        List<string> m_sortParameterPropertyNames;

        /// <summary>
        /// Raises one Reset after the whole load instead of one Add per item; the finally block
        /// makes sure notifications are turned back on and the Reset is sent even if enumeration
        /// throws.
        /// </summary>
        public void Reload(IEnumerable<T> list, bool listPresorted = false)
        {
            if (list == null)
            {
                throw new ArgumentNullException("Cannot Reload a null list to SortedObservableCollection");
            }

            m_SuppressNotification = true;
            try
            {
                // Runs while notifications are suppressed, so listeners only ever see the final
                // Reset.
                ClearItems();

                foreach (T item in list)
                {
                    if (listPresorted)
                    {
                        AddPresorted(item);
                    }
                    else
                    {
                        // base.Add goes through the overridden InsertItem, so each item is placed
                        // by comparison; with listPresorted the order of the input is kept as
                        // given.
                        base.Add(item);
                    }
                }
            }
            finally
            {
                m_SuppressNotification = false;
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        /// <summary>
        /// The base constructor already copies the list unsorted; when it is not presorted, Reload
        /// clears that copy and inserts again in sorted order.
        /// </summary>
        public SortedObservableCollection(IEnumerable<SortedObservableCollectionSortParameter<T>> sortParameters, IEnumerable<T> list, bool listPresorted = false)
            : base(list)
        {
            SortParameters = sortParameters;
            if (!listPresorted)
            {
                Reload(list);
            }
        }

        public SortedObservableCollection(IEnumerable<SortedObservableCollectionSortParameter<T>> sortParameters)
            : base()
        {
            SortParameters = sortParameters;
        }

        protected override void ClearItems()
        {
            base.ClearItems();
        }

        /// <summary>
        /// This method of insert calculates the insert index.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="item"></param>

        protected override void InsertItem(int index, T item)
        {
            if (this.Count == 0)
            {
                base.InsertItem(0, item);
            }
            else
            {
                // The passed index is ignored; the position comes only from comparing against
                // existing items.
                index = Compare(item, 0, this.Count - 1);
                base.InsertItem(index, item);
            }
        }

        /// <summary>
        /// This method of Insert adds item to its place based on the index provided.
        /// </summary>
        /// <param name="item"></param>
        /// <param name="index"></param>
        public void InsertItemAtIndex(int index, T item)
        {
            if (this.Count == 0)
            {
                base.InsertItem(0, item);
            }
            else
            {
                base.InsertItem(index, item);
            }
        }
        /// <summary>
        /// This method assumes the list is sorted already and doesn't verify any place to insert.
        /// good when balk importing sorted data.
        /// </summary>
        /// <param name="item"></param>

        private void AddPresorted(T item)
        {
            base.InsertItem(this.Items.Count, item); //Add is not virtual, so can't override.
        }

        /// <summary>
        /// Compares field by field in SortParameters order and stops at the first field that
        /// differs. Only int, uint, string, long and DateTimeOffset values are compared; any other
        /// type or a null first value ends the loop and keeps the result so far, 0 if it is the
        /// first field.
        /// </summary>
        private int CompareItems(T first, T second)
        {
            int result = 0;

            foreach (SortedObservableCollectionSortParameter<T> param in SortParameters)
            {
                // Compile runs twice per field per comparison, so inserting into a long list is
                // costly.
                object firstObj = param.FieldFunc.Compile().Invoke(first);
                object secondObj = param.FieldFunc.Compile().Invoke(second);

                if (firstObj != null && secondObj == null)
                {
                    result = param.SortOrder != SortOrder.Ascending ? -1 : 1;
                    break;
                }

                // Convert object into integer and compare the values.
                if (firstObj != null && firstObj.GetType() == typeof(int))
                {
                    if (param.SortOrder != SortOrder.Ascending)
                    {
                        // A descending order swaps the operands rather than negating the result.
                        result = ((int)secondObj).CompareTo((int)firstObj);
                    }
                    else
                    {
                        result = ((int)firstObj).CompareTo((int)secondObj);
                    }
                }
                // Convert object into uint and compare the values.
                else if (firstObj != null && firstObj.GetType() == typeof(uint))
                {
                    if (param.SortOrder != SortOrder.Ascending)
                    {
                        result = ((uint)secondObj).CompareTo((uint)firstObj);
                    }
                    else
                    {
                        result = ((uint)firstObj).CompareTo((uint)secondObj);
                    }
                }
                // Convert object into string and compare the values.
                else if (firstObj != null && firstObj.GetType() == typeof(String))
                {
                    if (param.SortOrder != SortOrder.Ascending)
                        result = ((string)secondObj).CompareTo((string)firstObj);
                    else
                    {
                        result = ((string)firstObj).CompareTo((string)secondObj);
                    }
                }
                // Convert object into long and compare the values.
                else if (firstObj != null && firstObj.GetType() == typeof(Int64))
                {
                    if (param.SortOrder != SortOrder.Ascending)
                    {
                        result = ((long)secondObj).CompareTo((long)firstObj);
                    }
                    else
                    {
                        result = ((long)firstObj).CompareTo((long)secondObj);
                    }
                }
                // Convert object to DateTimeOffset and compare the Date.
                else if (firstObj != null && firstObj.GetType() == typeof(DateTimeOffset))
                {
                    if (param.SortOrder != SortOrder.Ascending)
                    {
                        result = ((DateTimeOffset)secondObj).CompareTo((DateTimeOffset)firstObj);
                    }
                    else
                    {
                        result = ((DateTimeOffset)firstObj).CompareTo((DateTimeOffset)secondObj);
                    }
                }

                // Something wrong with this sort command.  continuing could cause bad sorts, so get out of here.
                else
                {
                    break;
                }

                if (!result.Equals(0)) // if we were able to get a positive or negative in sortCheck, no need to sort more.
                {
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Finds the insert index by halving the range and falls back to a linear scan on small
        /// ranges. Example: with low 0 and high 9 the midpoint is 4; 0+4 is below 100, so a smaller
        /// item is searched linearly over 0..4.
        /// </summary>
        private int Compare(T item, int lowIndex, int highIndex)
        {
            int midPoint = (lowIndex + highIndex) / 2;

            // If they ware both zero, we need to do a full search
            if (midPoint == 0)
            {
                return SearchIndexByIteration(lowIndex, highIndex, item);
            }

            int sortCheck = CompareItems(item, this[midPoint]);

            //case: new item comes before current midpoint
            if (sortCheck < 0)
            {
                // if we would hit a quick search, just go to the linear search.
                if (lowIndex + midPoint >= 100 && midPoint != (lowIndex + midPoint) / 2)
                {
                    // recursively search
                    return Compare(item, lowIndex, midPoint);
                }
                // Just search linearly until we found a match
                return SearchIndexByIteration(lowIndex, midPoint, item);
            }

            // case: new item comes after current midpoint
            if (sortCheck > 0)
            {
                // if we would hit a quick search, just go to the linear search.
                if (midPoint + highIndex >= 100 && midPoint != (midPoint + highIndex) / 2)
                {
                    // recursively search
                    return Compare(item, midPoint, highIndex);
                }
                // Just search linearly until we found a match
                return SearchIndexByIteration(midPoint, highIndex, item);
            }

            // case: this item goes exactly right here
            return midPoint;
        }

        /// <summary>
        /// Iterate through the bounds of the index and find a place where a searched item should be placed after.
        /// </summary>
        /// <param name="item"></param>
        /// <param name="lowIndex"></param>
        /// <param name="highIndex"></param>
        /// <returns></returns>

        private int SearchIndexByIteration(int lowIndex, int highIndex, T item)
        {
            for (int temp = lowIndex; temp <= highIndex; temp++)
            {
                int test = CompareItems(item, this[temp]);
                if (test <= 0)
                {
                    return temp;
                }
            }
            return this.Count;
        }

        /// <summary>
        /// This method sets an item on this list.
        /// Based on the sorting, this will cause a reorder.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="item"></param>

        protected override void SetItem(int index, T item)
        {
            // A set removes the old item and then does a sorted insert of the new one.
            base.RemoveItem(index);
            InsertItem(index, item);
        }

        /// <summary>
        /// Bypasses sorting, so the list is no longer ordered until the next Reload. IndexOf
        /// returns -1 for an item that is not in the list.
        /// </summary>
        public void MoveItemToTop(T item)
        {
            base.Move(Items.IndexOf(item), 0);
        }

        #region obsolete code

        [Obsolete(_InsertErrorMessage)]
        public new void Insert(int index, T item)
        {
            throw new NotSupportedException(_InsertErrorMessage);
        }

        [Obsolete(_InsertErrorMessage)]
        public new void Move(int oldIndex, int newIndex)
        {
            throw new NotSupportedException(_InsertErrorMessage);
        }

        /// <summary>
        /// This method's purpose is to find the property names from the PropertyInfo object.
        /// This method has two inputs, first it looks in m_sortParameterPropertyNames if we saved it, 
        /// else, we use the sortParams and look into their MemberInfo Object to find the property name.        
        /// </summary>
        List<string> SortParameterPropertyNames
        {
            get
            {
                if (m_sortParameterPropertyNames == null)
                {
                    m_sortParameterPropertyNames = new List<string>();

                    try
                    {
                        // O(n) method to find the property names
                        foreach (SortedObservableCollectionSortParameter<T> param in SortParameters)
                        {
                            Expression body = param.FieldFunc.Body;
                            MemberExpression member = body as MemberExpression;
                            if (member == null)
                            {
                                // Handles value-type fields that the lambda wraps in a Convert
                                // node; any other expression shape throws and is swallowed,
                                // leaving the names found up to that point.
                                member = (MemberExpression)((UnaryExpression)body).Operand;
                            }
                            m_sortParameterPropertyNames.Add(member.Member.Name);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

                return m_sortParameterPropertyNames;
            }
        }

        #endregion
    }
}
