/*
 * Carries the list page options used to configure the chat list.
 */
using MelriTix.Core.Options;

namespace MelriTix.Modules.Chat.Options
{
    public class ChatModuleConfiguration : IChatModuleConfiguration
    {
        public ListPageOptions ChatListPageOptions { get; set; }
    }
}
