using System.Collections.Generic;

namespace MelriTix.Core.Models
{
    /// <summary>
    /// An answer that holds its list under "data".
    /// </summary>
    public class MetaObject<T>
    {
        public List<T> data { get; set; }
    }
}
