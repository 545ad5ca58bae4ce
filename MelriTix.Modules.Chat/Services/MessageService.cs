/*
 * Loads, groups, filters and sends chat messages for the signed-in user's mobile number. Reads go
 * through the blob cache key "chat_messages", which ConversationService also reads. A successfully
 * sent message is therefore appended to the list both services see. GroupListAsync buckets
 * messages by the day they were sent for grouped list display.
 */
using Akavache;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using MelriTix.Core.ApiClient;
using MelriTix.Core.Data;
using MelriTix.Core.Repositories;
using MelriTix.Core.Services;
using MelriTix.Core.Settings;
using MelriTix.Core.ViewModels;
using MelriTix.Modules.Chat.Models;

namespace MelriTix.Modules.Chat.Services
{
    public class MessageService : BaseDataService, IMessageService
    {
        private readonly ApiClient _apiClient;

        public MessageService()
        {
            _apiClient = new ApiClient();
        }

        public IObservable<IEnumerable<Message>> GetFullList()
        {
            // Subscribers may get the cached messages first and then the fetched ones.
            return BlobCacheProvider.LorverelBlobCache.GetAndFetchLatest("chat_messages",
                GetMessagesAsync);
        }

        private async Task<List<Message>> GetMessagesAsync()
        {
            return await ExecuteRemote(async () =>
            {
                var apiRequest = new ApiParameters("https://chat-messages.example", "api/messages");
                apiRequest.AddParameter("Cellphone", LorverelSettings.GetUserInfo()?.MobileNumber);
                apiRequest.AddHeader("Accept-Encoding", "gzip, deflate");

                var response = await _apiClient.GetResponse<List<Message>>(apiRequest, AccessToken,
                    HttpMethod.Get);

                return response.Result ?? new List<Message>();
            });
        }

        public IEnumerable<ItemPickerListGrouping<string, Message>> GroupListAsync(List<Message> items)
        {
            // Sorting before grouping orders the day groups by their earliest message: messages
            // sent at 09:00 and 17:00 on one day share one group keyed by its long date string.
            // Inside a group they are reordered by Received, and null Received values sort first.
            return items.OrderBy(item => item.Sent)
                .GroupBy(item => item.Sent.ToLongDateString())
                .Select(collectionGroup
                    => new ItemPickerListGrouping<string, Message>(collectionGroup.Key, collectionGroup.OrderBy(e => e.Received)));
        }

        public IEnumerable<Message> QueryList(IEnumerable<Message> list, string query)
        {
            // Every message must have non-null From, To and Content, since each is lowercased for
            // the substring match.
            query = query.ToLower();

            return list.Where(e => e.From.ToLower().Contains(query)
                                   || e.To.ToLower().Contains(query)
                                   || e.Content.ToLower().Contains(query)).ToList();
        }

        public async Task<Message> SendMessageAsync(Message message)
        {
            return await ExecuteRemote(async () =>
            {
                var apiRequest = new ApiRequestBody<Message>("https://chat-messages.example", "api/messages", message);
                apiRequest.AddHeader("Accept-Encoding", "gzip, deflate");

                // The message is posted as the request body, and the response is read back as a
                // Message.
                var result = await _apiClient.PostResponse<Message, Message>(apiRequest, AccessToken, HttpMethod.Post);

                // A null result leaves the cache untouched and is returned as null.
                if (result.Result != null)
                {
                    // The cached list is used, or fetched when absent, and the sent message is
                    // appended and stored back, so later reads show it without a refetch.
                    var data = await BlobCacheProvider.LorverelBlobCache.GetOrFetchObject("chat_messages", GetMessagesAsync);
                    data.Add(result.Result);
                    await BlobCacheProvider.LorverelBlobCache.InsertObject("chat_messages", data);
                }

                return result.Result;
            });
        }
    }
}
