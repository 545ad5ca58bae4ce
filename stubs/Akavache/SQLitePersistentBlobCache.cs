// Stand-in for Akavache.Sqlite3's SQLitePersistentBlobCache: the persistent blob cache. This one
// keeps its entries in memory and writes them to one JSON file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using Newtonsoft.Json;

namespace Akavache.Sqlite3
{
    /// <summary>
    /// Entries (the value's JSON, its type and its insert time) by key, in memory and in a file,
    /// which is read on first use and rewritten after every change.
    /// </summary>
    public class SQLitePersistentBlobCache : IBlobCache
    {
        internal class Entry
        {
            public string Type { get; set; }
            public DateTimeOffset CreatedAt { get; set; }
            public string Json { get; set; }
        }

        private readonly object _lock = new object();
        private readonly Func<string> _fileName;
        private string _loadedFrom;
        private Dictionary<string, Entry> _entries;

        internal SQLitePersistentBlobCache(Func<string> fileName)
        {
            _fileName = fileName;
        }

        public IObservable<IEnumerable<string>> GetAllKeys()
        {
            lock (_lock) return Observable.Return(Entries.Keys.ToList());
        }

        /// <summary>The entries, (re)loaded when the file they belong in is not the one last read.</summary>
        private Dictionary<string, Entry> Entries
        {
            get
            {
                var file = _fileName();
                if (_entries == null || _loadedFrom != file)
                {
                    _entries = File.Exists(file)
                        ? JsonConvert.DeserializeObject<Dictionary<string, Entry>>(File.ReadAllText(file)) ?? new Dictionary<string, Entry>()
                        : new Dictionary<string, Entry>();
                    _loadedFrom = file;
                }
                return _entries;
            }
        }

        private void Save()
        {
            var temp = _loadedFrom + ".tmp";
            File.WriteAllText(temp, JsonConvert.SerializeObject(_entries));
            if (File.Exists(_loadedFrom)) File.Delete(_loadedFrom);
            File.Move(temp, _loadedFrom);
        }

        internal Entry Get(string key)
        {
            lock (_lock) return Entries.TryGetValue(key, out var entry) ? entry : null;
        }

        internal List<Entry> GetAll(string type)
        {
            lock (_lock) return Entries.Values.Where(e => e.Type == type).ToList();
        }

        internal void Insert(string key, string type, string json)
        {
            lock (_lock)
            {
                Entries[key] = new Entry { Type = type, CreatedAt = DateTimeOffset.Now, Json = json };
                Save();
            }
        }

        internal void Invalidate(string key)
        {
            lock (_lock)
            {
                if (Entries.Remove(key)) Save();
            }
        }

        internal void InvalidateAll(string type)
        {
            lock (_lock)
            {
                foreach (var key in Entries.Where(e => e.Value.Type == type).Select(e => e.Key).ToList())
                    _entries.Remove(key);
                Save();
            }
        }
    }
}
