using System;
using System.Linq.Expressions;
using Galrivan.Mobile.Common.Enumerations;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    /// <summary>
    /// One sort key of a SortedObservableCollection: the field to compare and its direction.
    /// </summary>
    public class SortedObservableCollectionSortParameter<T>
    {
        public SortedObservableCollectionSortParameter(Expression<Func<T, object>> fieldFunc, SortOrder sortOrder = SortOrder.Ascending)
        {
            FieldFunc = fieldFunc;
            SortOrder = sortOrder;
        }

        public Expression<Func<T, object>> FieldFunc { get; set; }

        public SortOrder SortOrder { get; set; }
    }
}
