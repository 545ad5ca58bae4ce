using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using Akavache;
using MelriTix.Core.Extensions;

namespace MelriTix.Core.Repositories
{
    /// <summary>
    /// Provide access to a persistence storage.
    /// </summary>
    /// <remarks>
    /// StorageRepository is built on top of Akavache, view Akavache documentation for more details: https://github.com/reactiveui/Akavache
    /// Usage:
    /// await StorageRepository.Current.SaveAsync(key, model);
    /// </remarks>
    public class StorageRepository<T> : IDataRepository<T> where T : class
    {
        /// <summary>
        /// Provide access to the StorageRepository instance
        /// </summary>
        public static StorageRepository<T> Current
        {
            // Reads the shared instance and throws NotImplementedException only if the lazy
            // factory produced null.
            get {
                {
                    var ret = implementation.Value;
                    if (ret == null)
                    {
                        throw new NotImplementedException();
                    }
                    return ret;
                }
            }
        }

        /// <summary>
        /// Static in a generic class, so each closed T gets its own lazy instance. With
        /// isThreadSafe true, CreateStorage runs once per T even under concurrent first reads.
        /// </summary>
        private static Lazy<StorageRepository<T>> implementation = new Lazy<StorageRepository<T>>(() => CreateStorage(), true);


        private static StorageRepository<T> CreateStorage()
        {
                return new StorageRepository<T>();
        }


        /// <summary>
        /// Save an object 
        /// </summary>
        /// <param name="key">The unique key to identify this object</param>
        /// <param name="model">The object instance</param>
        public async Task SaveAsync(string key, T model)
        {
            // Failures are printed and thrown on to the caller.
            try
            {
                await BlobCacheProvider.SheshaBlobCache.InsertObject(key, model).GetAwaiter();
            }
            catch( Exception ex)
            {
                ex.Print();
                throw;
            }
        }

        /// <summary>
        /// Load an object from the store, return null if nothing found with the provided key
        /// </summary>
        /// <param name="key">The unique key to identify this object</param>
        /// <returns>The loaded object instance or null if nothing found</returns>
        public async Task<T> LoadAsync(string key)
        {
            try
            {
                // Akavache throws KeyNotFoundException for an absent key. Both that and a read
                // failure end in the catch and return null.
                return await BlobCacheProvider.SheshaBlobCache.GetObject<T>(key).GetAwaiter();
            }
            catch (Exception ex)
            {
                ex.Print();
            }
            return null;
        }

        /// <summary>
        /// Delete an object with the matching key.  Nothing happens if the object is not found.
        /// </summary>
        /// <param name="key">The unique key to identify this object</param>
        public async Task DeleteAsync(string key)
        {
            try
            {
                // Removes only the entry stored for this key as type T. Errors are printed, not
                // rethrown.
                await BlobCacheProvider.SheshaBlobCache.InvalidateObject<T>(key).GetAwaiter();
            }
            catch (Exception ex)
            {
                ex.Print();
            }
        }


        /// <summary>
        ///  Delete all objects in the store
        /// </summary>
        public async Task DeleteAllAsync()
        {
            try
            {
                // Clears only the objects stored as type T. Entries of other types stay.
                await BlobCacheProvider.SheshaBlobCache.InvalidateAllObjects<T>();
            }
            catch (Exception ex)
            {
                ex.Print();
            }
        }

        /// <summary>
        /// Return all object instanced within the store of this type
        /// </summary>
        public async Task<IEnumerable<T>> GetAllAsync()
        {
            try
            {
                // On failure this returns null rather than an empty sequence, so callers must
                // check for null.
                return await BlobCacheProvider.SheshaBlobCache.GetAllObjects<T>().GetAwaiter();
            }
            catch (Exception ex)
            {
                ex.Print();
            }
            return null;
        }


    }
}
