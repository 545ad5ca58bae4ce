/*
 * References the SQLite blob cache type from a Preserve-marked class so the linker keeps it; the
 * constructor throws if ever run.
 */
using System;
using Akavache.Sqlite3;
using Newtonsoft.Json.Converters;

namespace MelriTix.Modules.Facilities
{
    [Preserve]
    public static class LinkerPreserve
    {
        static LinkerPreserve()
        {
            throw new Exception(typeof(SQLitePersistentBlobCache).FullName);
        }
    }

    public class PreserveAttribute : Attribute
    {
        public PreserveAttribute()
        {
        }
    }
}
