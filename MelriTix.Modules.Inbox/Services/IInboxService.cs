/*
 * Declares the inbox service contract. It extends the generic data service for InboxItem with
 * members for listing items across modules, loading and saving notifications, recording read
 * items, and searching. Its members return tasks or observables.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Threading.Tasks;
using MelriTix.Core.Data;
using MelriTix.Core.Models;
using Unity;

namespace MelriTix.Modules.Inbox.Services
{
    public interface IInboxService : IDataService<InboxItem>
    {
        IObservable<IEnumerable<InboxItem>> GetFullInboxList(IUnityContainer unityContainer);

        Task<List<InboxItem>> GetAllModulesInboxItems();

        Task<Notification> GetNotificationAsync(Guid id);

        Task SaveNotificationAsync(Notification notification);

        Task<List<Notification>> GetAllLocalNotificationsAsync();

        Task<List<InboxItem>> GetInboxItemsAsync();

        Task InsertReadInboxItemAsync(string id);

        Task<List<string>> GetReadInboxItemsKeysAsync();

        IObservable<List<InboxItem>> GetAllInboxItems();

        /// <summary>
        /// Notifications are keyed by Guid here and in GetNotificationAsync, while read inbox items
        /// use string ids.
        /// </summary>
        Task UpdateNotificationOpenStatusAsync(Guid notificationId);

        Task<List<InboxItem>> SearchInboxAsync(string term);
    }
}
