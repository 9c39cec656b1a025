namespace Rebex.Utils {
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Non persistent key-value cache with constant time get (both hit and miss) and remove.
    /// </summary>
    /// <typeparam name="TKey">Type of key.</typeparam>
    /// <typeparam name="TValue">Type of value.</typeparam>
    internal class FastCache<TKey, TValue> {
        private readonly int _timeout;
        private readonly object _sync = new object();
        private readonly Clock _clock;

        /// <summary>
        /// Two generations. Items added or touched during the current age live here, and items
        /// untouched since the previous age wait in _cacheExpiring. An item neither read nor
        /// written for two age changes is dropped, so its lifetime is between one and two timeouts.
        /// </summary>
        private Dictionary<TKey, CacheItem> _cacheCurrent;
        private Dictionary<TKey, CacheItem> _cacheExpiring;
        private long _age;

        /// <summary>
        /// Gets the cleanup timeout in milliseconds. Value can by approximate (within two times of value).
        /// </summary>
        /// <value>The cleanup timeout in milliseconds.</value>
        public int Timeout {
            get { return _timeout; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FastCache{TKey,TValue}"/> class.
        /// </summary>
        /// <param name="timeout">Cleanup timeout in milliseconds.</param>
        public FastCache(int timeout) {
            _timeout = timeout;
            _clock = new Clock();
            _cacheCurrent = new Dictionary<TKey, CacheItem>();
            _cacheExpiring = new Dictionary<TKey, CacheItem>();
            // Timeout must be positive, because zero makes GetAge divide by zero here.
            _age = this.GetAge();
        }

        private long GetAge() {
            // Age counts whole timeout periods since the clock started, e.g. timeout 1000 and 2500
            // ticks gives age 2.
            return _clock.Ticks / this.Timeout;
        }

        /// <summary>
        /// Adds the specified key and value to the cache or overwrites existing value by new value
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        public TValue Add(TKey key, TValue value) {
            lock (_sync) {
                Update();

                // Expiry is not checked on write, so an old entry that is still present is reused
                // and its value overwritten.
                CacheItem item = GetItem(key, false);
                if (item != null) {
                    item.Value = value;
                }
                else {
                    _cacheCurrent[key] = new CacheItem(value, _clock);
                }

                return value;
            }
        }

        /// <summary>
        /// Gets the value associated with the specified key or default value if the key is not present.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>Value of the item of default value if there is no value for the key.</returns>
        public TValue GetValueOrDefault(TKey key) {
            lock (_sync) {
                Update();

                CacheItem item = GetItem(key, true);
                if (item != null)
                    return item.Value;

                return default(TValue);
            }
        }

        /// <summary>
        /// Gets the value associated with the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">When this method returns, contains the value associated with the specified key, if the key is found; otherwise, the default value for the type of the value parameter. This parameter is passed uninitialized.</param>
        /// <returns>true if the cache contains an item with the specified key; otherwise, false.</returns>
        public bool TryGetValue(TKey key, out TValue value) {
            lock (_sync) {
                Update();

                CacheItem item = GetItem(key, true);
                if (item != null) {
                    value = item.Value;
                    return true;
                }

                value = default(TValue);
                return false;
            }
        }

        /// <summary>
        /// Clears this cache.
        /// </summary>
        public void Clear() {
            lock (_sync) {
                _cacheExpiring.Clear();
                _cacheCurrent.Clear();
            }
        }

        private void Update() {
            long age = this.GetAge();
            if (age == _age)
                return;

            // Entries still in the expiring generation went untouched for a whole age and are
            // discarded.
            _cacheExpiring.Clear();

            // Advancing by one age demotes the current generation to expiring. A jump of two or
            // more means even current items are older than one timeout, so everything goes.
            if (age == _age + 1) {
                Common.Swap(ref _cacheExpiring, ref _cacheCurrent);
            }
            else {
                _cacheCurrent.Clear();
            }

            _age = age;
        }

        private CacheItem GetItem(TKey key, bool checkExpired) {
            //first check current dictionary (most likely place)
            CacheItem item = GetItem(_cacheCurrent, key, false);
            if (item != null)
                return item;

            //if item was not found in current dictionary is expiring dictionary examined
            item = GetItem(_cacheExpiring, key, checkExpired);
            if (item != null) {
                //swap item from expiring cache to current cache
                _cacheExpiring.Remove(key);
                // Promoting on a hit keeps a frequently read item alive across generation changes.
                _cacheCurrent[key] = item;
            }

            return item;
        }

        private CacheItem GetItem(Dictionary<TKey, CacheItem> cache, TKey key, bool checkExpired) {
            CacheItem item;
            if (cache.TryGetValue(key, out item)) {
                // The exact timestamp check catches items that are still in the expiring
                // generation but already older than one timeout.
                if (checkExpired && item.IsExpired(this.Timeout, _clock)) {
                    cache.Remove(key);
                    item = null;
                }
                else {
                    item.UpdateTimestamp(_clock);
                }
            }

            return item;
        }

        private class CacheItem {
            private long _timestamp;

            public TValue Value { get; set; }

            public CacheItem(TValue value, Clock clock) {
                this.Value = value;
                this.UpdateTimestamp(clock);
            }

            public bool IsExpired(int timeout, Clock clock) {
                // Example: stamped at 4000 with timeout 1000, the item counts as expired from tick
                // 5001.
                return _timestamp + timeout < clock.Ticks;
            }

            public void UpdateTimestamp(Clock clock) {
                _timestamp = clock.Ticks;
            }
        }

        private class Clock {
            private long _ticks;
            private int _last;

            public Clock() {
                this.Reset();
            }

            public void Reset() {
                _ticks = 0;
                _last = Environment.TickCount;
            }

            public long Ticks {
                get {
                    int previous = _last;
                    _last = Environment.TickCount;
                    // TickCount wraps to negative after about 24.9 days, and the unchecked
                    // unsigned difference still yields the elapsed milliseconds, so Ticks keeps
                    // increasing. Reading Ticks changes the clock, which is why every use after
                    // construction happens under _sync.
                    _ticks += unchecked((uint)(_last - previous));
                    return _ticks;
                }
            }
        }
    }
}
