using System;
using System.Collections.Generic;

namespace BradaVik.SolarTarget
{
    /// <summary>
    /// This cache is useful for creating situations where two values are required to get another value
    ///  (In the case of this plugin, we need a panel shape and a row/col number to get a shade value)
    /// The cache will internally manage potentially clearing out any cached of old objects to prevent any memory leaks.
    /// </summary>
    /// <typeparam name="T">Type that will be represented in the cache (IE: Bitmap, double, etc)</typeparam>
    internal class TwoKeyCache<T> : IDisposable
    {
        #region Constructor, Dispose, and Finalize
        /// <summary>
        /// The finalizer passes false so it never touches cached items, which may already have been
        /// finalized themselves; it only marks the cache as disposed.
        /// </summary>
        ~TwoKeyCache()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs once per instance; a second call returns early, so cached items are never disposed
        /// twice through this path.
        /// </summary>
        private void Dispose(bool isDisposing)
        {
            if (_alreadyDisposed)
                return;

            if (isDisposing)
                DisposeCache();

            _alreadyDisposed = true;
        }
        #endregion

        /// <summary>
        /// Disposes every cached value that implements IDisposable, then drops the dictionary, so
        /// any later Add, lookup or indexer call before Clear throws on the null cache.
        /// </summary>
        private void DisposeCache()
        {
            if(_cache != null)
            {
                foreach (KeyValuePair<int, Dictionary<int, T>> kvp in _cache)
                {
                    foreach (KeyValuePair<int, T> kvpInner in kvp.Value)
                    {
                        if (kvpInner.Value is IDisposable disposable)
                            disposable.Dispose();
                    }
                }

                // Setting this to null rather than clearing it means a disposed cache cannot be
                // quietly refilled; only Clear restores a usable dictionary.
                _cache = null;
            }
        }

        #region Methods
        /// <summary>
        /// Clear all references to cache items.
        /// For this one, we clear the cache dictionary itself and don't reuse it. Most of the time, we want the cached items, but this allows a hard reset if needed.
        /// </summary>
        public void Clear()
        {
            // Cached items are disposed before the new dictionary is made, so callers must not
            // keep using a value they read out earlier.
            DisposeCache();

            _cache = new Dictionary<int, Dictionary<int, T>>();
        }

        /// <summary>
        /// Add an item to the cache
        /// </summary>
        /// <param name="key1">First key</param>
        /// <param name="key2">Second key</param>
        /// <param name="item">Item to be cached</param>
        public void Add(int key1, int key2, T item)
        {
            // Each key1 owns its own inner dictionary, and an inner dictionary is only created
            // together with its first item, so no inner dictionary is ever empty.
            if (_cache.ContainsKey(key1))
            {
                Dictionary<int, T> dict = _cache[key1];
                if (dict.ContainsKey(key2))
                {
                    //replace the old item
                    T oldItem = dict[key2];
                    // The new item is stored before the old one is disposed, so the slot never
                    // holds a disposed object. If the same instance is added again under the same
                    // keys, it is disposed while still cached.
                    dict[key2] = item;
                    if (oldItem is IDisposable disposable) 
                        disposable.Dispose();
                }
                else
                {
                    //key1 already exists, so just add an additional key2/item pair
                    dict.Add(key2, item);
                }
            }
            else
            {
                //add key1, key2, and item
                Dictionary<int, T> newDict = new Dictionary<int, T>();
                newDict.Add(key2, item);
                _cache.Add(key1, newDict);
            }
        }

        /// <summary>
        /// Gets the item based on the cached 2 keys. IE: Do we have a row 16 Portrait for this site?
        /// </summary>
        /// <param name="key1"></param>
        /// <param name="key2"></param>
        /// <returns>True if the keypair exists, false if not.</returns>
        public bool ContainsKeyPair(int key1, int key2)
        {
            if (_cache.ContainsKey(key1) && _cache[key1].ContainsKey(key2))
                return true;

            return false;
        }

        /// <summary>
        /// Grab an item from the cache. Will return null if the item doesn't exist and is a class type.
        /// </summary>
        /// <param name="key1"></param>
        /// <param name="key2"></param>
        /// <returns></returns>
        public T this[int key1, int key2]
        {
            get
            {
                if (_cache.ContainsKey(key1))
                {
                    Dictionary<int, T> dict = _cache[key1];
                    if (dict.ContainsKey(key2))
                        return dict[key2];
                }

                // A missing pair gives default(T), so for value types such as double a miss reads
                // as 0 and cannot be told apart from a stored 0; call ContainsKeyPair first when
                // that matters.
                return default(T);
            }
        }
        #endregion

        #region Local Class variables
        Dictionary<int, Dictionary<int, T>> _cache = new Dictionary<int, Dictionary<int, T>>();
        
        //The AlreadyDisposed field can only be set from dispose,
        // and has no exposed method to retrieve its status.  That's why
        // it is private, not protected.
        private bool _alreadyDisposed = false;
        #endregion
    }
}
