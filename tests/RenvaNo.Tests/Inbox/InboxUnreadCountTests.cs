using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using Akavache;
using MelriTix.Core.Repositories;
using MelriTix.Core.Services;
using MelriTix.Core.Settings;
using MelriTix.Modules.Inbox;
using Xunit;

namespace RenvaNo.Tests.Inbox
{
    /// <summary>The unread count the inbox stores for the home tile, from every module's items.</summary>
    [Collection("Preferences")]
    public class InboxUnreadCountTests
    {
        [Fact]
        public void The_unread_count_leaves_out_the_opened_items_and_those_read_here()
        {
            using (var session = new InboxSession())
            {
                session.Do("offline");
                Notification Sent(string title, bool opened) =>
                    new Notification { Id = Guid.NewGuid(), Title = title, Message = title, Opened = opened, NotificationDate = DateTime.Now };
                var readHere = Sent("Read here", false);
                BlobCacheProvider.LorverelBlobCache.InsertObject("notifications", new List<Notification>
                {
                    Sent("Opened", true), Sent("Unread", false), readHere
                }).Wait();
                BaseDataService.InsertReadItemAsync(readHere.Id.ToString()).Wait();

                session.Do("tap Notifications");
                Assert.Equal(3, session.Rows().Count);
                Assert.Equal(1, LorverelSettings.NotificationBadge);
                session.Do("back");
                Assert.StartsWith("1 ", session.Tile("Notifications"));
            }
        }
    }
}
