using System.Threading.Tasks;
using MelriTix.Core.Data;
using MelriTix.Modules.Chat.Models;

namespace MelriTix.Modules.Chat.Services
{
    /// <summary>
    /// The signed-in user's messages, and sending a new one.
    /// </summary>
    public interface IMessageService : IDataService<Message>
    {
        Task<Message> SendMessageAsync(Message message);
    }
}
