/*
 * Keys cache entries by command type so each type's reflection checks run only once. Add returns
 * the existing entry, or builds and stores a new one. If CacheEntry's validation throws, the
 * exception propagates before anything is stored.
 */
using System;
using System.Collections.Generic;

namespace GalroRo.Interior.Forms.CommandStructure
{
    partial class CommandCache
    {
        #region Private

        readonly Dictionary<Type, CacheEntry> _dictEntries = new Dictionary<Type, CacheEntry>();

        #endregion

        #region  Public

        #region Methods

        public CacheEntry Add(Type typCommand)
        {
            CacheEntry ceCacheEntry;

            if (!_dictEntries.TryGetValue(typCommand, out ceCacheEntry))
            {
                ceCacheEntry = new CacheEntry(typCommand);
                _dictEntries.Add(typCommand, ceCacheEntry);
            }

            return ceCacheEntry;
        }

        public void Remove(Type typCommand)
        {
            // Removing a type that was never added does nothing.
            _dictEntries.Remove(typCommand);
        }

        public bool Contains(Type typCommand)
        {
            return _dictEntries.ContainsKey(typCommand);
        }

        #endregion

        #endregion
    }
}
