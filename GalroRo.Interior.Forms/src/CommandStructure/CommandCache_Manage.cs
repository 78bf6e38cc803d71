using System;
using System.Collections.Generic;

namespace GalroRo.Interior.Forms.CommandStructure
{
    partial class CommandCache
    {
        #region Private

        readonly Dictionary<Type, CacheEntry> _lstTargets = new Dictionary<Type, CacheEntry>();

        #endregion

        #region  Public

        #region Methods

        /// <summary>
        /// Builds and validates the entry on first request. If validation throws, nothing is
        /// stored, so a later Add for that type tries again.
        /// </summary>
        public CacheEntry Add(Type typCommand)
        {
            CacheEntry ceCacheEntry;

            if (!_lstTargets.TryGetValue(typCommand, out ceCacheEntry))
            {
                ceCacheEntry = new CacheEntry(typCommand);
                _lstTargets.Add(typCommand, ceCacheEntry);
            }

            return ceCacheEntry;
        }

        public void Remove(Type typCommand)
        {
            // Removing a type that is not cached does nothing.
            _lstTargets.Remove(typCommand);
        }

        public bool Contains(Type typCommand)
        {
            return _lstTargets.ContainsKey(typCommand);
        }

        #endregion

        #endregion
    }
}
