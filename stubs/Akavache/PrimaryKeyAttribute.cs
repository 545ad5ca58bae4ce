// Stand-in for Akavache.Sqlite3.Internal's PrimaryKeyAttribute: marks a model's key property.
using System;

namespace Akavache.Sqlite3.Internal
{
    /// <summary>Marks the property that is the primary key of a stored model.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class PrimaryKeyAttribute : Attribute
    {
    }
}
