using MelriTix.Core.Options;

namespace MelriTix.Modules.Chat.Options
{
    /// <summary>
    /// The chat settings the app configures.
    /// </summary>
    public interface IChatModuleConfiguration
    {
        ListPageOptions ChatListPageOptions { get; set; }
    }
}
