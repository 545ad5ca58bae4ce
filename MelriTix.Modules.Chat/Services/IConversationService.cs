using System.Collections.Generic;
using System.Threading.Tasks;
using MelriTix.Core.Data;
using MelriTix.Modules.Chat.Models;

namespace MelriTix.Modules.Chat.Services
{
    /// <summary>
    /// One conversation per user, with the latest message between them and the signed-in user.
    /// </summary>
    public interface IConversationService : IDataService<Conversation>
    {
        Task<IEnumerable<Conversation>> GetLatestConversationsAsync();

        Task<List<Conversation>> SearchConversationsAsync(string term);
    }
}
