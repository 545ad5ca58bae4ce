/*
 * Key-value config row with a PrimaryKey string Id from Akavache's SQLite attributes, a string
 * Value and an optional update time.
 */
using System;
using Akavache.Sqlite3.Internal;

namespace MelriTix.Core.Models
{
    public class Config
    {
        [PrimaryKey]
        public string Id { get; set; }

        public string Value { get; set; }

        public DateTime? DateUpdated { get; set; }
    }
}
