/*
 * Gathers inbox items from the loaded modules and turns stored or backend-fetched notifications
 * into inbox items. GetAllModulesInboxItems resolves each module through the Unity container and
 * merges the items the modules return. It marks items whose id appears in the stored read keys,
 * then pushes the unread count to the settings and to the platform badge. GetFullList,
 * GetFullInboxList and GetAllInboxItems wrap that method in a cache-then-fetch observable under
 * "inboxItems". A separate notification list is kept under "notifications", which the get, save
 * and open-status methods read and rewrite, and GetInboxItemsFromNotifications maps each
 * notification to an item with a page route, icon and query string.
 */
using Akavache;
using MelriTix.Core.ApiClient;
using MelriTix.Core.Data;
using MelriTix.Core.Enum;
using MelriTix.Core.Extensions;
using MelriTix.Core.Helpers;
using MelriTix.Core.Interfaces;
using MelriTix.Core.Models;
using MelriTix.Core.Repositories;
using MelriTix.Core.Services;
using MelriTix.Core.Settings;
using MelriTix.Core.ViewModels;
using MelriTix.Modules.Inbox.Options;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reactive.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Unity;
using Xamarin.Forms;

namespace MelriTix.Modules.Inbox.Services
{
    public class InboxService : BaseDataService, IInboxService, IDataService<InboxItem>
    {
        private readonly ApiClient _apiClient;
        private readonly IInboxModuleConfiguration _inboxModuleConfiguration;
        /// <summary>
        /// Not readonly because GetFullInboxList replaces it, and the replacement is used by every
        /// later module resolution.
        /// </summary>
        private Unity.IUnityContainer _unityContainer;
        /// <summary>
        /// Same key that the later methods spell out as the literal "notifications", so all of them
        /// share one cached list.
        /// </summary>
        private readonly string inboxAkavacheKey = "notifications";

        public InboxService(IInboxModuleConfiguration inboxModuleConfiguration, Unity.IUnityContainer unityContainer)
        {
            _apiClient = new ApiClient();
            _inboxModuleConfiguration = inboxModuleConfiguration;
            _unityContainer = unityContainer;
        }

        public async Task<List<InboxItem>> GetAllModulesInboxItems()
        {
            var modules = ModuleLoader.Modules;
            // Read keys are loaded once before the modules are queried and are matched against
            // item.Id.ToString(), so stored keys must use that same string form.
            List<string> readIds = await GetReadInboxItemsKeysAsync();
            var inboxItems = new List<InboxItem>();
            foreach (TypeInfo typeInfo in modules)
            {
                // Only loaded types implementing ILorverelModule are resolved, so other module
                // types never contribute inbox items.
                if (typeInfo.ImplementedInterfaces.Contains(typeof(ILorverelModule)))
                {
                    try
                    {
                        var type = typeInfo.AsType();
                        // Each module instance comes from the container, and any exception from
                        // resolving it or from its GetInboxItems propagates to the caller, so no
                        // partial list is returned.
                        var classObject = _unityContainer.Resolve(type);

                        List<InboxItem> data = await ((ILorverelModule)classObject).GetInboxItems();
                        inboxItems.AddRange(data);
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                }
            }

            // This pass only sets IsRead to true, so items a module already marked as read stay
            // read.
            inboxItems.ForEach(delegate (InboxItem item)
            {
                if (readIds.Contains(item.Id.ToString()))
                {
                    item.IsRead = true;
                }
            });

            // Counted after read marking, e.g. five items where two ids are in readIds and a third
            // was already read by its module give a badge of 2.
            LorverelSettings.NotificationBadge = inboxItems.Count(e => !e.IsRead);

            var notifier = DependencyService.Get<IBadgeNotification>();
            notifier.SetBadge(LorverelSettings.NotificationBadge);
            return inboxItems;
        }

        public IObservable<IEnumerable<InboxItem>> GetFullInboxList(Unity.IUnityContainer unityContainer)
        {
            // The caller's container is stored before the fetch, so modules resolve from it now
            // and on later calls.
            _unityContainer = unityContainer;
            // Akavache's GetAndFetchLatest emits any cached value first, then the freshly fetched
            // list, which it stores under the same key.
            return BlobCacheProvider.LorverelBlobCache.GetAndFetchLatest(
                "inboxItems", () => GetAllModulesInboxItems()
            );
        }

        public IObservable<IEnumerable<InboxItem>> GetFullList()
        {
            return BlobCacheProvider.LorverelBlobCache.GetAndFetchLatest(
                "inboxItems", () => GetAllModulesInboxItems()
            );
        }

        /// <summary>
        /// This IDataService member throws for every call.
        /// </summary>
        public IEnumerable<ItemPickerListGrouping<string, InboxItem>> GroupListAsync(List<InboxItem> items)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// This IDataService member throws for every call.
        /// </summary>
        public IEnumerable<InboxItem> QueryList(IEnumerable<InboxItem> list, string query)
        {
            throw new NotSupportedException();
        }

        public async Task InsertReadInboxItemAsync(string id)
        {
            await BaseDataService.InsertReadItemAsync(id);
        }

        public async Task<List<string>> GetReadInboxItemsKeysAsync()
        {
            return await BaseDataService.GetReadItemsKeysAsync();
        }

        /// <summary>
        /// Same cache-then-fetch as GetFullList, but typed as a List.
        /// </summary>
        public IObservable<List<InboxItem>> GetAllInboxItems()
        {
            return BlobCacheProvider.LorverelBlobCache.GetAndFetchLatest("inboxItems",
                   async () => await GetAllModulesInboxItems());
        }

        public async Task<List<InboxItem>> GetInboxItemsAsync()
        {
            // Cached notifications are sorted newest first and mapped before any remote work, so
            // the same list serves as the offline result and as the fallback below.
            var inboxItems = GetInboxItemsFromNotifications((await GetAllLocalNotificationsAsync()).OrderByDescending(n => n.NotificationDate).ToList());
            if (IsConnected)
            {
                return await ExecuteRemote(async () =>
                {
                    var apiRequest = new ApiParameters(BackendUrl.TrimEnd(new char[] { '/' }), "api/NotificationApi/GetAll");
                    apiRequest.AddHeader("Accept-Encoding", "gzip, deflate");

                    // When an installation date is set, only notifications since 24 hours before
                    // it are requested, e.g. an install at 10:00 asks for those since 10:00 the
                    // previous day, formatted with a literal Z suffix.
                    if (LorverelSettings.AppInstallationDate.HasValue && LorverelSettings.AppInstallationDate != DateTime.MinValue)
                        apiRequest.AddParameter("lastUpdatedTime", LorverelSettings.AppInstallationDate.Value.AddHours(-24).ToString("yyyy-MM-ddTHH:mm:ssZ"));

                    var result = await _apiClient.GetResponse<List<Notification>>(apiRequest, AccessToken, HttpMethod.Get);

                    // The cache under "notifications" is overwritten only on a successful non-null
                    // response; otherwise the items of the cached notifications are returned.
                    if (result.Result != null && !result.HasError)
                    {
                        await BlobCacheProvider.LorverelBlobCache.InsertObject(inboxAkavacheKey, result.Result);
                        // Fresh results are mapped in the order received, while the cached
                        // fallback is sorted newest first.
                        return GetInboxItemsFromNotifications(result.Result);
                    }
                    return inboxItems;
                }, null);
            }
            // With no connection the items of the cached notifications are returned.
            return inboxItems;
        }

        /// <summary>
        /// Route choice: an HTML message goes to HtmlNotificationDetailPage, others to
        /// NotificationDetailsPage, and a ServiceRequest type overrides both with DirectMessagePage
        /// or ServiceRequestDetailsPage depending on CanDirectMessage. A non-empty DeepLink
        /// replaces the route, and "?id=…&amp;ownerId=…" is appended either way.
        /// </summary>
        private List<InboxItem> GetInboxItemsFromNotifications(List<Notification> notifications)
        {
            return notifications.Select(notification =>
            {
                // Get url based on notification type
                var url = notification.Message.IsHtml() ? "HtmlNotificationDetailPage" : "NotificationDetailsPage";
                var icon = _inboxModuleConfiguration.DefaultNotficationIcon;
                if (notification.NotificationType == (int)NotificationTypes.ServiceRequest) url = _inboxModuleConfiguration.CanDirectMessage ? "DirectMessagePage" : "ServiceRequestDetailsPage";

                // An icon containing "nan" in any case, such as "NaN", keeps the default icon.
                if (!string.IsNullOrEmpty(notification.Icon) && !notification.Icon.ToLower().Contains("nan"))
                {
                    // Regex.Unescape turns escape sequences in the stored icon text into their
                    // characters.
                    icon = Regex.Unescape(notification.Icon);
                }

                return new InboxItem
                {
                    Id = notification.Id,
                    DatePublished = notification.NotificationDate,
                    Date = FormatHelper.TimeAgo(notification.NotificationDate),
                    Description = notification.Message.StripHtml(),
                    IsRead = notification.Opened,
                    Title = notification.Title,
                    Url = (string.IsNullOrEmpty(notification.DeepLink) ? url : notification.DeepLink) + "?id=" + notification.Id + "&ownerId=" + notification.IncidentId,
                    PicUrl = notification.PicUrl,
                    Icon = string.IsNullOrEmpty(notification.Icon) ? _inboxModuleConfiguration.DefaultNotficationIcon : icon,
                    IncidentId = notification.IncidentId
                };
            })
            .ToList();
        }

        public async Task<Notification> GetNotificationAsync(Guid id)
        {
            // Reads the cache key directly rather than through the helper and returns null when no
            // notification has the given id.
            var notifications = await BlobCacheProvider.LorverelBlobCache.GetObject<List<Notification>>("notifications");
            return notifications.Where(r => r.Id == id).FirstOrDefault();
        }

        public async Task SaveNotificationAsync(Notification notification)
        {

            var notifications = await GetAllLocalNotificationsAsync();
            // A notification with the same id is removed and the new one appended, so an update
            // moves it to the end of the list.
            var existingNotification = notifications.Where(r => r.Id == notification.Id).FirstOrDefault();

            if (existingNotification != null)
                notifications.Remove(existingNotification);

            notifications.Add(notification);

            await BlobCacheProvider.LorverelBlobCache.InsertObject("notifications", notifications);
        }

        public async Task UpdateNotificationOpenStatusAsync(Guid notificationId)
        {
            var notifications = await GetAllLocalNotificationsAsync();
            var notification = notifications.Where(r => r.Id == notificationId).FirstOrDefault();
            if (notification != null)
            {
                // The flag is set on the object held in the list, and the remove and re-add only
                // move it to the end before the whole list is written back; an unknown id writes
                // nothing.
                notification.Opened = true;

                notifications.Remove(notification);
                notifications.Add(notification);

                await BlobCacheProvider.LorverelBlobCache.InsertObject("notifications", notifications);
            }
        }

        public async Task<List<Notification>> GetAllLocalNotificationsAsync()
        {
            return await AkavacheHelperMethods<Notification, Guid>.GetObject("notifications");
        }

        public async Task<List<InboxItem>> SearchInboxAsync(string term)
        {
            // No connectivity check is made here, unlike GetInboxItemsAsync.
            return await ExecuteRemote(async () =>
            {
                // Unlike GetInboxItemsAsync, the backend URL is not trimmed of a trailing slash
                // here; the notifications found are mapped to inbox items as that method maps them.
                var apiRequest = new ApiParameters(BackendUrl, "api/NotificationApi/GetAll");
                apiRequest.AddParameter("term", term);
                apiRequest.AddHeader("Accept-Encoding", "gzip, deflate");

                var result = await _apiClient.GetResponse<List<Notification>>(apiRequest, AccessToken);

                // A null result gives null rather than an empty list, so callers must tell the two
                // apart.
                return result.Result == null ? null : GetInboxItemsFromNotifications(result.Result);
            }, null);
        }
    }
}
