/*
 * Acts as an identity map over one table type: rows read through the DataRepository's database
 * manager are cached by Id, so repeated reads of the same Id return the first cached instance.
 * GetAll and GetWhere always query the table, add unseen rows to the cache and return the cached
 * instances. Get checks the cache first and calls InternalGet only on a miss. Clear empties the
 * map, so later reads build fresh instances.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Galrivan.Mobile.Common.Data;

namespace Galrivan.Mobile.Common.Repository
{
    internal class ModelCache<T> where T : AzureTableEntityBase, new()
    {
        private readonly DataRepository _repository;
        private readonly Dictionary<object, T> _cache = new Dictionary<object, T>();

        public ModelCache(DataRepository repository)
        {
            _repository = repository ?? throw new ArgumentNullException("IRepository");
        }

        public List<T> GetWhere(Expression<Func<T, bool>> predExpr)
        {
            List<T> data1 = new List<T>();
            foreach (T obj in _repository.m_DatabaseManager.Table<T>().Where(predExpr))
            {
                CacheIt(obj);
                data1.Add(_cache[obj.Id]);
                if (obj.m_Repository == null)
                    obj.m_Repository = _repository;
            }
            return data1;
        }

        public List<T> GetAll()
        {
            List<T> data1 = new List<T>();
            foreach (T obj in _repository.m_DatabaseManager.Table<T>())
            {
                CacheIt(obj);
                data1.Add(_cache[obj.Id]);
                if (obj.m_Repository == null)
                    obj.m_Repository = _repository;
            }
            return data1;
        }

        /// <summary>
        /// A null result from InternalGet is not cached, so a missing key is looked up again on
        /// every call.
        /// </summary>
        public T Get(object pk)
        {
            if (_cache.ContainsKey(pk))
                return _cache[pk];

            var item = _repository.InternalGet<T>(pk);

            if (item != null)
            {
                _cache.Add(item.Id, item);
            }
            return item;
        }

        public void Clear()
        {
            _cache.Clear();
        }

        private void CacheIt(T item)
        {
            if (!_cache.ContainsKey(item.Id))
                _cache.Add(item.Id, item);
        }
    }
}
