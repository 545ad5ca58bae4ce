using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Akavache;
using MelriTix.Core.Enum;
using MelriTix.Core.Repositories;
using MelriTix.Modules.Inbox;
using MelriTix.Modules.Inbox.Options;
using MelriTix.Modules.Inbox.Services;
using StandIn;
using Xunit;

namespace RenvaNo.Tests.Inbox
{
    /// <summary>
    /// The page an inbox item opens, from its notification: read offline, where the service gives
    /// the items of the cached notifications.
    /// </summary>
    [Collection("Preferences")]
    public class InboxRuleTests : IDisposable
    {
        private readonly string _folder = Directory.CreateTempSubdirectory("renvano-inbox-").FullName;

        public InboxRuleTests()
        {
            PhoneStorage.DataFolder = _folder;
            PhoneScreen.IsOnline = false;
        }

        public void Dispose()
        {
            PhoneScreen.IsOnline = true;
            PhoneStorage.DataFolder = null;
            try { Directory.Delete(_folder, true); } catch (IOException) { }
        }

        [Theory]
        [InlineData("<p>The <b>keynote</b> moved.</p>", null, NotificationTypes.BroadcastNotification, false, "HtmlNotificationDetailPage")]
        [InlineData("The keynote moved.", null, NotificationTypes.BroadcastNotification, false, "NotificationDetailsPage")]
        [InlineData("<p>The keynote moved.</p>", "EventDetailsPage", NotificationTypes.BroadcastNotification, false, "EventDetailsPage")]
        [InlineData("<p>Your request was answered.</p>", null, NotificationTypes.ServiceRequest, false, "ServiceRequestDetailsPage")]
        [InlineData("Your request was answered.", null, NotificationTypes.ServiceRequest, true, "DirectMessagePage")]
        public async Task A_notification_opens_the_page_its_message_deep_link_and_type_call_for(
            string message, string deepLink, NotificationTypes type, bool canDirectMessage, string page)
        {
            var id = Guid.NewGuid();
            await BlobCacheProvider.LorverelBlobCache.InsertObject("notifications", new List<Notification>
            {
                new Notification
                {
                    Id = id, Title = "Keynote", Message = message, DeepLink = deepLink, NotificationType = (int)type,
                    IncidentId = "incident-7", NotificationDate = DateTime.Now.AddHours(-3)
                }
            });
            var service = new InboxService(new InboxModuleConfiguration { CanDirectMessage = canDirectMessage, DefaultNotficationIcon = "icon" }, null);

            var item = (await service.GetInboxItemsAsync()).Single();

            Assert.Equal($"{page}?id={id}&ownerId=incident-7", item.Url);
            Assert.Equal("3 hours ago", item.Date);
        }
    }
}
