/*
 * Exposes a sqlite-net TableQuery through ITableQueryWrapper by holding one query built over the
 * given connection and forwarding its members to it. Query builders such as Where, OrderBy, Skip
 * and Take return the library's own TableQuery rather than a new wrapper, so chained calls leave
 * the wrapper behind. The held query is never replaced, so each call starts again from the whole
 * table of T.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using SQLite;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    /// <summary>
    /// Wrapper class for TableQuery to abstract core from RDC SQLite objects
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class TableQueryWrapper<T> : ITableQueryWrapper<T>
    {
        /// <summary>
        /// Unfiltered query over the table of T, set once in the constructor and only read
        /// afterwards.
        /// </summary>
        SQLite.TableQuery<T> m_TableQuery;

        public TableQueryWrapper(SQLite.SQLiteConnection conn)
        {
            // Building the TableQuery makes sqlite-net look up the table mapping for T on this
            // connection.
            m_TableQuery = new TableQuery<T>(conn);
        }

        #region ITableQueryWrapper members

        public SQLiteConnection Connection
        {
            get
            {
                return m_TableQuery.Connection;
            }
        }

        public TableMapping Table
        {
            get
            {
                return m_TableQuery.Table;
            }
        }

        public TableQuery<U> Clone<U>()
        {
            return m_TableQuery.Clone<U>();
        }

        /// <summary>
        /// Runs a COUNT query against the database on every call, and no count is cached here.
        /// </summary>
        public int Count()
        {
            return m_TableQuery.Count();
        }

        public int Count(Expression<Func<T, bool>> predExpr)
        {
            return m_TableQuery.Count(predExpr);
        }

        public TableQuery<T> Deferred()
        {
            return m_TableQuery.Deferred();
        }

        /// <summary>
        /// Deletes the matching rows directly in the database and returns how many were removed.
        /// </summary>
        public int Delete(Expression<Func<T, bool>> predExpr)
        {
            return m_TableQuery.Delete(predExpr);
        }

        public T ElementAt(int index)
        {
            return m_TableQuery.ElementAt(index);
        }

        /// <summary>
        /// First throws when the table is empty, while FirstOrDefault returns the default of T
        /// instead.
        /// </summary>
        public T First()
        {
            return m_TableQuery.First();
        }

        public T FirstOrDefault()
        {
            return m_TableQuery.FirstOrDefault();
        }

        public TableQuery<T> OrderBy<TValue>(Expression<Func<T, TValue>> orderExpr)
        {
            return m_TableQuery.OrderBy<TValue>(orderExpr);
        }

        public TableQuery<T> OrderByDescending<TValue>(Expression<Func<T, TValue>> orderExpr)
        {
            return m_TableQuery.OrderByDescending<TValue>(orderExpr);
        }

        public TableQuery<T> Skip(int n)
        {
            return m_TableQuery.Skip(n);
        }

        public TableQuery<T> Take(int n)
        {
            return m_TableQuery.Take(n);
        }

        public TableQuery<T> ThenBy<TValue>(Expression<Func<T, TValue>> orderExpr)
        {
            return m_TableQuery.ThenBy<TValue>(orderExpr);
        }

        public TableQuery<T> ThenByDescending<TValue>(Expression<Func<T, TValue>> orderExpr)
        {
            return m_TableQuery.ThenByDescending<TValue>(orderExpr);
        }

        public IEnumerable<T> Where(Expression<Func<T, bool>> predExpr)
        {
            return m_TableQuery.Where(predExpr);
        }
        #endregion ITableQueryWrapper members

        #region IEnumerable members
        /// <summary>
        /// Both enumerators run the query against the database each time enumeration starts.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_TableQuery.GetEnumerator();
        }

        public IEnumerator<T> GetEnumerator()
        {
            return m_TableQuery.GetEnumerator();
        }
        #endregion IEnumerable members

        public T ToLower()
        {
            throw new NotSupportedException();
        }
    }
}
