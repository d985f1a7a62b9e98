using System.Collections.Generic;
using Enyim.Caching;
using Enyim.Caching.Memcached;

namespace Obravel.Cache.Base
{
    /// <summary>
    /// A cache whose entries live in memcached under "{Key}:{entry key}", with its version under
    /// "{Key}:version".
    /// </summary>
    public abstract class BaseCache<TKey, TValue>
    {
        private IDictionary<TKey, TValue> _entries = new Dictionary<TKey, TValue>();
        private int _version;

        protected abstract byte Key { get; }

        public bool TryUpdate(TKey key, TValue value, IMemcachedClient cacheClient)
        {
            return cacheClient.Store(StoreMode.Set, $"{Key}:{key}", value);
        }

        /// <summary>
        /// With ignoreMissing, a key that memcached does not hold still counts as removed.
        /// </summary>
        public bool Remove(TKey key, IMemcachedClient cacheClient, bool ignoreMissing)
        {
            return cacheClient.Remove($"{Key}:{key}") || ignoreMissing;
        }

        public bool SetVersion(IMemcachedClient cacheClient, int version)
        {
            return cacheClient.Store(StoreMode.Set, $"{Key}:version", version);
        }

        /// <summary>
        /// Replaces the entries and the version that this instance holds in this process.
        /// </summary>
        public bool TryUpdate(IDictionary<TKey, TValue> dictionary, int version, out int count)
        {
            _entries = dictionary;
            _version = version;
            count = dictionary.Count;
            return true;
        }
    }
}
