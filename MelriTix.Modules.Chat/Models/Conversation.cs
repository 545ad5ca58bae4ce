/*
 * Holds one row of the chat contact list: a user's picture, names and cellphone, plus the text and
 * sent time of their latest message.
 */
using System;
using MelriTix.Core.Models;

namespace MelriTix.Modules.Chat.Models
{
    public class Conversation : BaseModel<Guid>
    {
        public string Image { get; set; }
        public string Name { get; set; }
        public string Surname { get; set; }
        public string Cellphone { get; set; }
        public string Message { get; set; }
        public DateTime Sent { get; set; }
        public DateTime? Received { get; set; }
        public DateTime? Read { get; set; }
    }
}
