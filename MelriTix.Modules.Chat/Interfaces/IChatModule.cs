using MelriTix.Core.Services;

namespace MelriTix.Modules.Chat.Interfaces
{
    /// <summary>
    /// The chat module as the app sees it.
    /// </summary>
    public interface IChatModule : ILorverelModule
    {
    }
}
