using Akavache;

namespace MelriTix.Core.Repositories
{
    /// <summary>
    /// The app's cache. Both names give the same instance, Akavache's LocalMachine cache.
    /// </summary>
    public static class BlobCacheProvider
    {
        public static IBlobCache LorverelBlobCache => BlobCache.LocalMachine;

        public static IBlobCache SheshaBlobCache => LorverelBlobCache;
    }
}
