// Stand-in for Akavache's IBlobCache: a store of values by key.
using System;
using System.Collections.Generic;

namespace Akavache
{
    /// <summary>A store of values by key; objects go in and out through <see cref="BlobCacheExtensions"/>.</summary>
    public interface IBlobCache
    {
        /// <summary>Every key held.</summary>
        IObservable<IEnumerable<string>> GetAllKeys();
    }
}
