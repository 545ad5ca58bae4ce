/*
 * Generic base giving models an Id of type T, an optional update timestamp and an inactive flag.
 */
using System;
namespace MelriTix.Core.Models
{
    public class BaseModel<T>
    {
        public T Id { get; set; }
        public DateTime? LastUpdatedTimestamp { get; set; }
        public bool InactiveFlag { get; set; }
    }
}
