/*
 * Builds the chat contact list by joining users with messages, each fetched remotely through
 * ExecuteRemote and kept in the blob cache. GetConversationsAsync awaits both cached feeds, keeps
 * the newest message per sender and recipient pair, then gives each user the latest such message
 * touching their number. GetFullList caches that joined result under its own key, while
 * GetLatestConversationsAsync runs the join directly. QueryList filters in memory and
 * SearchConversationsAsync asks the backend.
 */
using Akavache;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using MelriTix.Core.ApiClient;
using MelriTix.Core.Data;
using MelriTix.Core.Models;
using MelriTix.Core.Repositories;
using MelriTix.Core.Services;
using MelriTix.Core.Settings;
using MelriTix.Core.ViewModels;
using MelriTix.Modules.Chat.Models;

namespace MelriTix.Modules.Chat.Services
{
    public class ConversationService : BaseDataService, IConversationService
    {
        private readonly ApiClient _apiClient;

        public ConversationService()
        {
            _apiClient = new ApiClient();
        }

        public async Task<IEnumerable<Conversation>> GetLatestConversationsAsync()
        {
            return await GetConversationsAsync();
        }

        public IObservable<IEnumerable<Conversation>> GetFullList()
        {
            // Subscribers may get the cached list first and then the freshly built one once
            // GetConversationsAsync finishes.
            return BlobCacheProvider.LorverelBlobCache.GetAndFetchLatest("chat_conversations",
                GetConversationsAsync);
        }

        private async Task<List<User>> GetUsersAsync()
        {
            return await ExecuteRemote(async () =>
            {
                var apiRequest = new ApiParameters("https://users-api.example", "api/v2/users");
                apiRequest.AddHeader("Accept-Encoding", "gzip, deflate");

                var response = await _apiClient.GetResponse<MetaObject<User>>(apiRequest, AccessToken,
                    HttpMethod.Get);

                // A response without data yields an empty list, so the join below produces no
                // conversations.
                return response.Result.data ??
                       new List<User>();
            });
        }

        private async Task<List<Message>> GetMessagesAsync()
        {
            return await ExecuteRemote(async () =>
            {
                var apiRequest = new ApiParameters("https://chat-messages.example", "api/messages");
                // Messages are requested for the signed-in user's number; with no stored user info
                // the parameter value is null.
                apiRequest.AddParameter("Cellphone", LorverelSettings.GetUserInfo()?.MobileNumber);
                apiRequest.AddHeader("Accept-Encoding", "gzip, deflate");

                var response = await _apiClient.GetResponse<List<Message>>(apiRequest, AccessToken,
                    HttpMethod.Get);

                return response.Result ?? new List<Message>();
            });
        }

        private async Task<IEnumerable<Conversation>> GetConversationsAsync()
        {
            // Awaiting the observable yields the last value it produces, so when a fetch
            // completes, the freshly fetched list is used rather than the cached one.
            var users = await BlobCacheProvider.LorverelBlobCache.GetAndFetchLatest("chat_users",
                GetUsersAsync);

            var messages = await BlobCacheProvider.LorverelBlobCache.GetAndFetchLatest("chat_messages",
                GetMessagesAsync);

            // Pairs are directional: for A→B at 10:00 and 11:00 and B→A at 10:30, group (A,B)
            // keeps the 11:00 message and group (B,A) keeps the 10:30 one.
            var groupedMessages = messages.OrderByDescending(o => o.Sent).GroupBy(g => new { g.From, g.To }).Select(s => s.First()).ToList();

            // One conversation is made per user, whether or not any message involves them.
            var convos = users.Select(u => new Conversation()
            {
                Cellphone = u.MobileNumber,
                Image = u.ProfilePictureUrl,
                Name = u.Firstname,
                Surname = u.Lastname
            }).ToList();

            // Every group touching a user's number is applied oldest first, so the newest match
            // wins. A user with no matching message keeps a null Message and a default Sent.
            foreach (var convo in convos)
            {
                foreach (var message in groupedMessages.OrderBy(m => m.Sent))
                {
                    // A message with no sender or no recipient matches nobody on that side.
                    if (message.From?.Equals(convo.Cellphone) == true || message.To?.Equals(convo.Cellphone) == true)
                    {
                        convo.Message = message.Content;
                        convo.Sent = message.Sent;
                    }
                }
            }

            return convos;
        }

        public IEnumerable<ItemPickerListGrouping<string, Conversation>> GroupListAsync(List<Conversation> items)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<Conversation> QueryList(IEnumerable<Conversation> list, string query)
        {
            // The query is lowercased once. Every entry must have non-null Name, Surname and
            // Cellphone, since each is lowercased for the substring match.
            query = query.ToLower();

            return list.Where(e => e.Name.ToLower().Contains(query)
                                   || e.Surname.ToLower().Contains(query)
                                   || e.Cellphone.ToLower().Contains(query)).ToList();
        }

        public async Task<List<Conversation>> SearchConversationsAsync(string term)
        {
            return await ExecuteRemote(async () =>
            {
                var apiRequest = new ApiParameters(BackendUrl, "api/conversations");
                apiRequest.AddParameter("term", term);
                apiRequest.AddHeader("Accept-Encoding", "gzip, deflate");

                var result = await _apiClient.GetResponse<List<Conversation>>(apiRequest, AccessToken, null);

                // The backend result is returned as is, with no empty-list fallback like the other
                // fetches have.
                return result.Result;
            });
        }
    }
}
