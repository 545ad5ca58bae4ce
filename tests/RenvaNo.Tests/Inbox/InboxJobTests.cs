using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using Akavache;
using MelriTix.Core.Repositories;
using MelriTix.Core.Services;
using MelriTix.Core.Settings;
using MelriTix.Modules.Inbox;
using MelriTix.Modules.Inbox.Services;
using MelriTix.Modules.Inbox.Views;
using Unity;
using Xunit;

namespace RenvaNo.Tests.Inbox
{
    /// <summary>The inbox module's jobs, each done on the phone stand-in against the backend stand-in.</summary>
    [Collection("Preferences")]
    public class InboxJobTests
    {
        private static readonly Guid AgendaChange = new Guid("a0000000-0000-4000-8000-000000000002");
        private static readonly Guid Programme = new Guid("a0000000-0000-4000-8000-000000000003");

        /// <summary>Each row: the default icon (the notifications have none), title, text and age.</summary>
        private static readonly string[] Inbox =
        {
            "\uF1EA · Conference programme · The full programme is attached. · 1 hour ago",
            "\uF1EA · Agenda change · The opening keynote now starts at 09:30. · 2 hours ago",
            "\uF1EA · Welcome to the conference · Registration opens at 08:00 in the Main Hall foyer. · 20 hours ago"
        };

        private static string SeedFile(string name) => File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "files", name));

        [Fact]
        public void The_notifications_tile_lists_the_backends_notifications_counts_the_unread_refreshes_and_keeps_the_list_offline()
        {
            using (var session = new InboxSession())
            {
                // The survey of a month ago was sent before the installation's window and is not fetched.
                Assert.Contains("== Inbox ==", session.Do("tap Notifications"));
                Assert.Equal(Inbox, session.Rows());
                Assert.Equal(2, LorverelSettings.NotificationBadge);
                session.Do("back");
                Assert.StartsWith("2 ", session.Tile("Notifications"));

                session.Do("tap Notifications");
                BaseDataService.InsertReadItemAsync(AgendaChange.ToString()).Wait();
                Assert.Contains(">> badge: 1", session.Do("pull"));

                session.Do("back");
                session.Do("offline");
                var screen = session.Do("tap Notifications");
                Assert.Equal(Inbox, session.Rows());
                Assert.Contains(">> badge: 1", screen);
                Assert.DoesNotContain("error", screen);
                session.Do("tap Conference programme");
                session.Do("back");
                Assert.Equal(Inbox, session.Rows());
            }
        }

        [Fact]
        public void A_search_of_the_inbox_gives_the_matching_notifications_as_inbox_items()
        {
            using (var session = new InboxSession())
            {
                var found = ModuleLoader.Container.Resolve<IInboxService>().SearchInboxAsync("keynote").Result.Single();

                Assert.Equal("Agenda change", found.Title);
                Assert.Equal("The opening keynote now starts at 09:30.", found.Description);
                Assert.Equal($"HtmlNotificationDetailPage?id={AgendaChange}&ownerId=", found.Url);
                Assert.Equal("\uF1EA", found.Icon);
                Assert.Equal("2 hours ago", found.Date);
            }
        }

        [Fact]
        public void A_plain_notification_shows_its_date_text_and_attachments_is_marked_opened_and_read()
        {
            using (var session = new InboxSession())
            {
                session.Do("tap Notifications");
                var screen = session.Do("tap Conference programme");
                Assert.Contains("== Conference programme ==", screen);
                Assert.Contains("The full programme is attached.", screen);
                Assert.Contains(DateTime.Now.AddHours(-1).ToString("dd MMM yyyy"), screen);
                Assert.True(BlobCacheProvider.LorverelBlobCache.GetObject<List<Notification>>("notifications").Wait().Single(n => n.Id == Programme).Opened);

                var opened = session.Do("tap welcome.txt").Split('\n').Single(l => l.StartsWith(">> open: "));
                Assert.Equal(SeedFile("welcome.txt"), File.ReadAllText(opened.Substring(">> open: ".Length)));
                session.Do("tap programme.pdf");
                for (var i = 0; i < 20 && !(session.Phone.CurrentPage is PDFDetailsPage); i++)
                    session.Do("wait 500");
                Assert.IsType<PDFDetailsPage>(session.Phone.CurrentPage);

                session.Do("back");
                session.Do("back");
                Assert.Contains(">> badge: 1", session.Do("pull"));
            }
        }

        [Fact]
        public void An_html_notification_shows_its_html_and_opens_its_downloaded_attachment()
        {
            using (var session = new InboxSession())
            {
                session.Do("tap Notifications");
                var screen = session.Do("tap Agenda change");
                Assert.Contains("== Agenda change ==", screen);
                Assert.Contains("The opening keynote now starts at 09:30", screen.Split('\n').Single(l => l.Contains("web: ")));

                var opened = session.Do("tap welcome.txt").Split('\n').Single(l => l.StartsWith(">> open: "));
                Assert.Equal(SeedFile("welcome.txt"), File.ReadAllText(opened.Substring(">> open: ".Length)));
            }
        }
    }
}
