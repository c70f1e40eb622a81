namespace MsgPack
{
    #region -- using --

    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;

    #endregion -- using --

    /// <summary>
    /// Stores reflection cache of .NET object.
    /// </summary>
    public static class ReflectionCache
    {
        /// <summary>
        /// The object mapping from type to cache.
        /// </summary>
        private static Dictionary<Type, ReflectionCacheEntry> _cache;

        /// <summary>
        ///	Initializes an instance of the <see cref="ReflectionCache"/> class.
        /// </summary>
        static ReflectionCache()
        {
            _cache = new Dictionary<Type, ReflectionCacheEntry>();
        }

        /// <summary>
        /// Lookups the cache.
        /// </summary>
        /// <param name="type">The type to find cache.</param>
        /// <returns>The cache. If cache is not found, empty cace.</returns>
        public static ReflectionCacheEntry Lookup( Type type )
        {
            // The lookup and the insert take the lock separately, so the entry is built outside
            // it; two threads can both build an entry for one type, and the later write wins.
            ReflectionCacheEntry result;
            lock ( _cache )
            {
                if ( _cache.TryGetValue( type, out result ) )
                {
                    return result;
                }
            }

            // The type may generate with late initialization for the type initializer, thus just do not add here.
            result = new ReflectionCacheEntry( type );
            // Indexer assignment rather than Add, so a racing thread that stored the type first
            // causes no duplicate-key exception.
            lock ( _cache )
            {
                _cache[ type ] = result;
            }

            return result;
        }

        /// <summary>
        /// Removes the cache.
        /// </summary>
        /// <param name="type">The <see cref="Type"/> to remove cache. Do not specify null.</param>
        public static void RemoveCache( Type type )
        {
            // Removing a type that is not cached is a no-op; the next Lookup rebuilds its entry.
            lock ( _cache )
            {
                _cache.Remove( type );
            }
        }

        /// <summary>
        /// Clears all cache.
        /// </summary>
        public static void Clear()
        {
            lock ( _cache )
            {
                _cache.Clear();
            }
        }
    }
}
