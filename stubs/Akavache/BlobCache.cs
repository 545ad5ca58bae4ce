// Stand-in for Akavache's BlobCache: the app's static caches and their settings.
using System;
using System.IO;
using Akavache.Sqlite3;
using StandIn;

namespace Akavache
{
    /// <summary>
    /// The app's caches. LocalMachine keeps its entries in "blobcache.json" in the phone's data
    /// folder (PhoneStorage.DataFolder), loaded on first use and again whenever that folder changes.
    /// </summary>
    public static class BlobCache
    {
        private static readonly Lazy<IBlobCache> _localMachine = new Lazy<IBlobCache>(
            () => new SQLitePersistentBlobCache(() => Path.Combine(PhoneStorage.DataFolder, "blobcache.json")));

        /// <summary>The name of the app the caches belong to.</summary>
        public static string ApplicationName { get; set; }

        /// <summary>When set, every DateTime read from a cache is given this kind.</summary>
        public static DateTimeKind? ForcedDateTimeKind { get; set; }

        /// <summary>The persistent cache of the app.</summary>
        public static IBlobCache LocalMachine => _localMachine.Value;

        /// <summary>Makes the caches ready for use.</summary>
        public static void EnsureInitialized()
        {
            LocalMachine.GetAllKeys();
        }
    }
}
