/*
 * Mirrors the sqlite-net TableQuery<T> surface as an enumerable interface. It exposes the
 * connection and table mapping, plus counting, paging, ordering, filtering, deletion and access to
 * single elements.
 */
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Interfaces
{
    public interface ITableQueryWrapper<T> : IEnumerable<T>
    {
        SQLiteConnection Connection { get; }

        TableMapping Table { get; }

        TableQuery<U> Clone<U>();

        int Count();

        int Count(Expression<Func<T, bool>> predExpr);

        TableQuery<T> Deferred();

        int Delete(Expression<Func<T, bool>> predExpr);

        T ElementAt(int index);

        T First();

        T FirstOrDefault();

        /// <summary>
        /// The ordering, Skip and Take calls return the library's own TableQuery&lt;T&gt;, not this
        /// interface, so chained calls leave the wrapper.
        /// </summary>
        TableQuery<T> OrderBy<TValue>(Expression<Func<T, TValue>> orderExpr);

        TableQuery<T> OrderByDescending<TValue>(Expression<Func<T, TValue>> orderExpr);

        TableQuery<T> Skip(int n);

        TableQuery<T> Take(int n);

        TableQuery<T> ThenBy<TValue>(Expression<Func<T, TValue>> orderExpr);

        TableQuery<T> ThenByDescending<TValue>(Expression<Func<T, TValue>> orderExpr);

        /// <summary>
        /// Where returns IEnumerable&lt;T&gt;, not TableQuery&lt;T&gt;.
        /// </summary>
        IEnumerable<T> Where(Expression<Func<T, bool>> predExpr);

        T ToLower();
    }
}
