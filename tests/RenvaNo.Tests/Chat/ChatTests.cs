using System.Linq;
using MelriTix.Modules.Chat.Models;
using MelriTix.Modules.Chat.ViewModels;
using Newtonsoft.Json.Linq;
using Xunit;

namespace RenvaNo.Tests.Chat
{
    /// <summary>Conversations and messages on the phone stand-in, signed in as Anna (0821234567).</summary>
    [Collection("Preferences")]
    public class ChatTests
    {
        private static AppSession SignIn() =>
            new AppSession("anna.botha@testdomain.example", "Anna#2024", mobileNumber: "0821234567");

        [Fact]
        public void The_conversation_list_shows_each_person_with_the_latest_message_between_you()
        {
            using (var app = SignIn())
            {
                var screen = app.Do("go ConversationListPage");
                var list = (ConversationListPageViewModel)app.Phone.CurrentPage.BindingContext;

                Assert.Contains("== Messages ==", screen);
                Assert.DoesNotContain("01 Jan 00:00", screen);
                Assert.Equal("See you at lunch.", list.ListItems.Single(c => c.Name == "Ben").Message);
                Assert.Equal("Can we meet at the expo stand?", list.ListItems.Single(c => c.Name == "Carla").Message);
                Assert.Contains("== Ben Mokoena ==", app.Do($"row {list.ListItems.ToList().FindIndex(c => c.Name == "Ben") + 1}"));
            }
        }

        [Fact]
        public void A_message_with_no_sender_leaves_the_other_conversations_as_they_are()
        {
            var seed = AppSession.Seed(data => ((JArray)data["messages"]).Add(JObject.FromObject(new { To = "0821234567", Content = "Welcome to the conference.", MinutesAgo = 100 })));
            using (var app = new AppSession("anna.botha@testdomain.example", "Anna#2024", dataFile: seed, mobileNumber: "0821234567"))
            {
                app.Do("go ConversationListPage");
                var list = (ConversationListPageViewModel)app.Phone.CurrentPage.BindingContext;

                Assert.Equal("See you at lunch.", list.ListItems.Single(c => c.Name == "Ben").Message);
            }
        }

        [Fact]
        public void A_conversation_shows_the_messages_between_you_by_day_and_sends_a_new_one()
        {
            using (var app = SignIn())
            {
                app.Do("go ConversationListPage");
                var list = (ConversationListPageViewModel)app.Phone.CurrentPage.BindingContext;
                app.Do($"row {list.ListItems.ToList().FindIndex(c => c.Name == "Ben") + 1}");
                var page = (ConversationDetailsPageViewModel)app.Phone.CurrentPage.BindingContext;

                Assert.Equal(3, page.ListItems.Count);
                Assert.DoesNotContain(page.ListItems, m => m.From == "0831112222");
                Assert.Single(page.GroupedListItems);

                app.Do("offline");
                app.Do("type \"Type a message\" Hello Ben");
                Assert.Contains(">> toast: No internet", app.Do("tap Send"));
                Assert.Equal(3, page.ListItems.Count);

                app.Do("online");
                app.Do("tap Send");
                Assert.Contains(page.ListItems, m => m.Content == "Hello Ben" && m.To == "0827654321");

                app.Do("back");
                app.Do("pull");
                Assert.Equal("Hello Ben", list.ListItems.Single(c => c.Name == "Ben").Message);

                app.Do("go ContactsListPage");
                app.Do("row 2");
                app.Do("tap Chat");
                app.Do("type \"Type a message\" Hello Pieter");
                Assert.DoesNotContain("Sending failed", app.Do("tap Send"));
                Assert.Contains(((ConversationDetailsPageViewModel)app.Phone.CurrentPage.BindingContext).ListItems, m => m.To == "0720002222");
            }
        }
    }
}
