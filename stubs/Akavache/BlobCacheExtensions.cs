// Stand-in for Akavache's object methods on IBlobCache: values stored as JSON (Newtonsoft) by key.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Akavache.Sqlite3;
using Newtonsoft.Json;

namespace Akavache
{
    /// <summary>
    /// Inserts and reads objects as JSON. Inserts and invalidations take effect at the call; reads
    /// run when the observable is subscribed to (or awaited, which yields its last value).
    /// </summary>
    public static class BlobCacheExtensions
    {
        private static SQLitePersistentBlobCache Store(IBlobCache cache) => (SQLitePersistentBlobCache)cache;

        private static JsonSerializerSettings Settings
        {
            get
            {
                var settings = new JsonSerializerSettings();
                switch (BlobCache.ForcedDateTimeKind)
                {
                    case DateTimeKind.Local: settings.DateTimeZoneHandling = DateTimeZoneHandling.Local; break;
                    case DateTimeKind.Utc: settings.DateTimeZoneHandling = DateTimeZoneHandling.Utc; break;
                    case DateTimeKind.Unspecified: settings.DateTimeZoneHandling = DateTimeZoneHandling.Unspecified; break;
                }
                return settings;
            }
        }

        private static T Read<T>(SQLitePersistentBlobCache.Entry entry) => JsonConvert.DeserializeObject<T>(entry.Json, Settings);

        public static IObservable<Unit> InsertObject<T>(this IBlobCache cache, string key, T value)
        {
            try
            {
                Store(cache).Insert(key, typeof(T).FullName, JsonConvert.SerializeObject(value, Settings));
                return Observable.Return(Unit.Default);
            }
            catch (Exception ex)
            {
                return Observable.Throw<Unit>(ex);
            }
        }

        /// <summary>The value under the key; a missing key ends the observable with KeyNotFoundException.</summary>
        public static IObservable<T> GetObject<T>(this IBlobCache cache, string key)
        {
            return Observable.Defer(() =>
            {
                var entry = Store(cache).Get(key);
                return entry == null
                    ? Observable.Throw<T>(new KeyNotFoundException($"The given key '{key}' was not present in the cache."))
                    : Observable.Return(Read<T>(entry));
            });
        }

        /// <summary>Every value inserted as a T.</summary>
        public static IObservable<IEnumerable<T>> GetAllObjects<T>(this IBlobCache cache)
        {
            return Observable.Defer(() => Observable.Return(Store(cache).GetAll(typeof(T).FullName).Select(Read<T>).ToList().AsEnumerable()));
        }

        public static IObservable<Unit> InvalidateObject<T>(this IBlobCache cache, string key)
        {
            Store(cache).Invalidate(key);
            return Observable.Return(Unit.Default);
        }

        /// <summary>Removes every value inserted as a T.</summary>
        public static IObservable<Unit> InvalidateAllObjects<T>(this IBlobCache cache)
        {
            Store(cache).InvalidateAll(typeof(T).FullName);
            return Observable.Return(Unit.Default);
        }

        /// <summary>The cached value, or else the fetched one, which is then inserted.</summary>
        public static IObservable<T> GetOrFetchObject<T>(this IBlobCache cache, string key, Func<Task<T>> fetchFunc)
        {
            return Observable.Defer(() =>
            {
                var entry = Store(cache).Get(key);
                if (entry != null) return Observable.Return(Read<T>(entry));
                return Observable.FromAsync(fetchFunc).SelectMany(value => cache.InsertObject(key, value).Select(_ => value));
            });
        }

        /// <summary>The cached value, or else the created one, which is then inserted.</summary>
        public static IObservable<T> GetOrCreateObject<T>(this IBlobCache cache, string key, Func<T> fetchFunc)
        {
            return cache.GetOrFetchObject(key, () => Task.FromResult(fetchFunc()));
        }

        /// <summary>
        /// Emits the cached value if there is one, then, when there is none or fetchPredicate (given
        /// the cached value's insert time) allows, fetches, inserts and emits the fetched value. A
        /// failed fetch ends the observable with its error when nothing was cached, else quietly.
        /// </summary>
        public static IObservable<T> GetAndFetchLatest<T>(this IBlobCache cache, string key, Func<Task<T>> fetchFunc,
            Func<DateTimeOffset, bool> fetchPredicate = null)
        {
            return Observable.Create<T>(async observer =>
            {
                var entry = Store(cache).Get(key);
                var hasCached = false;
                if (entry != null)
                {
                    T cached;
                    try
                    {
                        cached = Read<T>(entry);
                        hasCached = true;
                    }
                    catch (JsonException)
                    {
                        cached = default(T);
                    }
                    if (hasCached) observer.OnNext(cached);
                }

                if (!hasCached || fetchPredicate == null || fetchPredicate(entry.CreatedAt))
                {
                    T fetched;
                    try
                    {
                        fetched = await fetchFunc();
                        Store(cache).Insert(key, typeof(T).FullName, JsonConvert.SerializeObject(fetched, Settings));
                    }
                    catch (Exception ex)
                    {
                        if (!hasCached)
                        {
                            observer.OnError(ex);
                            return;
                        }
                        observer.OnCompleted();
                        return;
                    }
                    observer.OnNext(fetched);
                }
                observer.OnCompleted();
            });
        }
    }
}
