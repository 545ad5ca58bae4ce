using System;
using MelriTix.Core.Models;

namespace MelriTix.Modules.Chat.Models
{
    /// <summary>
    /// A chat message between two phone numbers.
    /// </summary>
    public class Message : BaseModel<Guid>
    {
        public string From { get; set; }
        public string To { get; set; }
        public string Content { get; set; }
        public DateTime Sent { get; set; }
        public DateTime? Received { get; set; }
        public DateTime LastUpdatedTimestamp { get; set; }
    }
}
