/*
 * A generic helper that caches lists of models in Akavache's LorverelBlobCache, keyed by string.
 * Every read first checks the key against the cache's full key list, so a missing key gives an
 * empty list or default instead of a cache error. The save methods read the stored list, append to
 * it and write the whole list back under the same key.
 */
using Akavache;
using MelriTix.Core.Models;
using MelriTix.Core.Repositories;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace MelriTix.Core.Helpers
{
    public static class AkavacheHelperMethods<T,U>
    where T:BaseModel<U>
    where U:struct
    {
        public static async Task<bool> ContainsKey(string key)
        {
            // All keys are fetched on every call, so each lookup costs a full key scan.
            var keys = await BlobCacheProvider.LorverelBlobCache.GetAllKeys();
            
            return keys.Contains(key);
        }

        public static async Task<List<T>> GetObject(string key)
        {
            var hasKey = await ContainsKey(key);

            return hasKey ? await BlobCacheProvider.LorverelBlobCache.GetObject<List<T>>(key) : new List<T>();
        }

        public static async Task<T> GetObjectById(string key, string itemId)
        {
            var hasKey = await ContainsKey(key);

            // Ids are compared as strings, so itemId must match Id.ToString() exactly.
            return hasKey ? (await BlobCacheProvider.LorverelBlobCache.GetObject<List<T>>(key)).FirstOrDefault(e=>e.Id.ToString()==itemId) : default(T);
        }

        public static async Task SaveListItem(string key,T newItem)
        {
            // A missing key yields an empty list, so the first save creates it.
            var oldData = await GetObject(key);

            oldData.Add(newItem);
            // Distinct drops only items equal under T's own equality, so an edited copy of an
            // existing item may be stored twice.
            var itemsToSave = oldData.Distinct();
            await BlobCacheProvider.LorverelBlobCache.InsertObject(key, itemsToSave);
        }

        public static async Task SaveListItems(string key, List<T> newItems)
        {
            var oldData = await GetObject(key);

            oldData.AddRange(newItems);
            var itemsToSave = oldData.Distinct();

            await BlobCacheProvider.LorverelBlobCache.InsertObject(key, itemsToSave);
        }

        public static async Task SaveListItems(string key, ObservableCollection<T> newItems)
        {
            var oldData = await GetObject(key);

            oldData.AddRange(newItems);
            // Unlike the List overload, this one stores the combined list without removing
            // duplicates.
            await BlobCacheProvider.LorverelBlobCache.InsertObject(key, oldData);
        }

        public static async Task<T> GetSingleObject(string key)
        {
            var hasKey = await ContainsKey(key);

            // Reads the key as one T, not as a list, so it only suits keys saved that way.
            return hasKey ? await BlobCacheProvider.LorverelBlobCache.GetObject<T>(key) : default(T);
        }
    }
}
