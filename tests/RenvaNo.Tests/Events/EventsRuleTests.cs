using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using MelriTix.Modules.Events.Converters;
using MelriTix.Modules.Events.Models;
using MelriTix.Modules.Events.Services;
using MelriTix.Modules.Events.ViewModels;
using Prism.Navigation;
using StandIn;
using Xamarin.Forms;
using Xunit;

namespace RenvaNo.Tests.Events
{
    /// <summary>
    /// The rules the events jobs rest on, on the view models with the real events service against
    /// the backend stand-in: category filters, day grouping and the RSVP state behind the buttons.
    /// </summary>
    [Collection("Preferences")]
    public class EventsRuleTests
    {
        private class RecordingNavigationService : INavigationService
        {
            public string Name;
            public INavigationParameters Parameters;

            public Task NavigateAsync(string name) => NavigateAsync(name, null);
            public Task NavigateAsync(string name, INavigationParameters parameters)
            {
                Name = name;
                Parameters = parameters;
                return Task.CompletedTask;
            }
            public Task NavigateAsync(Uri uri) => NavigateAsync(uri.ToString(), null);
            public Task GoBackAsync() => Task.CompletedTask;
            public Task GoBackAsync(INavigationParameters parameters) => Task.CompletedTask;
        }

        private static readonly object[] Mixed =
        {
            EventsBackend.Event(1, 0, "09:00:00", 1),
            EventsBackend.Event(2, 0, "10:00:00", 2),
            EventsBackend.Event(3, 1, "09:00:00", 1),
            EventsBackend.Event(4, 1, "11:00:00", 3)
        };

        [Theory]
        [InlineData("conference", "Conferences", new[] { "Event 1", "Event 3" })]
        [InlineData("teamBuilding", "Team Building", new[] { "Event 2" })]
        [InlineData("all", "All Events", new[] { "Event 1", "Event 2", "Event 3", "Event 4" })]
        public void A_fresh_events_list_shows_the_category_its_key_names(string key, string listType, string[] names)
        {
            using (new EventsBackend(Mixed))
            {
                var viewModel = new EventsListPageViewModel(EventsBackend.Options, new EventsService(), new RecordingNavigationService());
                var parameters = new NavigationParameters();
                if (key != "all") parameters.Add(key, key);

                viewModel.OnNavigatingTo(parameters);

                EventsBackend.Until(() => viewModel.ListType == listType && viewModel.ListItems.Count == names.Length);
                Assert.Equal(names, viewModel.ListItems.Select(e => e.Name));
                Assert.False(viewModel.HasNoEvents);
            }
        }

        [Fact]
        public void Category_counts_leave_other_categories_out_of_all_events_and_buttons_open_the_filtered_list()
        {
            using (new EventsBackend(Mixed))
            {
                var navigation = new RecordingNavigationService();
                var viewModel = new EventCategoriesPageViewModel(EventsBackend.Options, new EventsService(), navigation);

                viewModel.OnNavigatingTo(new NavigationParameters());

                EventsBackend.Until(() => viewModel.Events != null);
                Assert.Equal("Event Categories", viewModel.Title);
                Assert.Equal((2, 1, 3), (viewModel.ConferenceCount, viewModel.TeamBuildingCount, viewModel.AllEventsCount));

                viewModel.TeamBuildingCommand.Execute(null);
                Assert.Equal("EventsListPage", navigation.Name);
                Assert.True(navigation.Parameters.ContainsKey("teamBuilding"));
            }
        }

        [Fact]
        public void The_agenda_keeps_active_events_by_date_then_time_with_a_heading_for_each_new_day()
        {
            var events = new[]
            {
                EventsBackend.Event(1, 1, "09:00:00", 1),
                EventsBackend.Event(2, 0, "14:00:00", 1),
                EventsBackend.Event(3, 0, "08:00:00", 2),
                EventsBackend.Event(4, 0, "10:00:00", 1, inactive: true),
                EventsBackend.Event(5, 1, "08:30:00", 2)
            };
            using (new EventsBackend(events))
            {
                var viewModel = new EventGroupedListPageViewModel(EventsBackend.Options, new EventsService(), new RecordingNavigationService());

                viewModel.OnNavigatingTo(new NavigationParameters());

                EventsBackend.Until(() => viewModel.Events != null);
                Assert.Equal(new[] { "Event 3", "Event 2", "Event 5", "Event 1" }, viewModel.Events.Select(e => e.Name));
                var heading = new IsGroupConveter();
                Assert.Equal(new object[] { true, false, true, false },
                    viewModel.Events.Select(e => heading.Convert(e.Id, typeof(bool), null, CultureInfo.InvariantCulture)));
            }
        }

        [Fact]
        public void A_heading_starts_each_new_date_even_on_the_same_day_of_the_month_or_after_an_event_with_no_date()
        {
            var dates = new DateTime?[] { new DateTime(2026, 3, 5), new DateTime(2026, 4, 5), new DateTime(2026, 4, 5), null, new DateTime(2026, 4, 5) };
            EventGroupedListPageViewModel.AllEvents = dates.Select((d, i) => new Event { Id = EventsBackend.Id(i + 1), EventDate = d }).ToList();
            var heading = new IsGroupConveter();

            Assert.Equal(new object[] { true, true, false, true, true },
                EventGroupedListPageViewModel.AllEvents.Select(e => heading.Convert(e.Id, typeof(bool), null, CultureInfo.InvariantCulture)));
        }

        [Fact]
        public void Events_with_no_end_time_or_description_are_listed_and_searched()
        {
            var events = new object[]
            {
                EventsBackend.Event(1, 0, "09:00:00", 1),
                new { Id = EventsBackend.Id(2), Name = "Event 2", Day = 0, StartTime = "10:00:00", EventCategory = 1 }
            };
            using (new EventsBackend(events))
            {
                var viewModel = new EventsListPageViewModel(EventsBackend.Options, new EventsService(), new RecordingNavigationService());

                viewModel.OnNavigatingTo(new NavigationParameters());

                EventsBackend.Until(() => viewModel.ListItems.Count == 2);
                viewModel.SearchQueryText = "event 2";
                Assert.Equal(new[] { "Event 2" }, viewModel.ListItems.Select(e => e.Name));
            }
        }

        [Fact]
        public void A_deep_link_with_only_an_event_id_opens_that_event_on_both_detail_pages()
        {
            using (new EventsBackend(new[] { EventsBackend.Event(1, 0, "09:00:00", 1), EventsBackend.Event(2, 0, "10:00:00", 1) }))
            {
                var parameters = new NavigationParameters { { "item", null }, { "eventId", EventsBackend.Id(2).ToString() }, { "featured", "true" } };
                var details = new EventDetailsPageViewModel(EventsBackend.Options, new RecordingNavigationService(), new EventsService());
                var speaker = new SpeakerDetailsPageViewModel(new RecordingNavigationService(), new EventsService());

                details.OnNavigatingTo(parameters);
                speaker.OnNavigatingTo(parameters);

                EventsBackend.Until(() => details.ImageUrl != null && speaker.ImageUrl != null);
                Assert.Equal(("Event 2", "Event 2"), (details.Title, speaker.Title));
                Assert.Equal(new Xamarin.Forms.Maps.Position(-25.7461, 28.2787), details.MapCenter);
            }
        }

        [Fact]
        public void The_saved_answer_collapses_its_own_button_and_a_new_answer_is_stored()
        {
            var rsvps = new[] { new { UserId = 1, EventId = EventsBackend.Id(1), AttendanceStatus = 1 } };
            using (new EventsBackend(new[] { EventsBackend.Event(1, 0, "09:00:00", 1), EventsBackend.Event(2, 0, "10:00:00", 1) }, rsvps))
            {
                var attending = Arrive(1);
                EventsBackend.Until(() => attending.SecondColumn.IsStar);
                Assert.Equal((false, true), (attending.EnableAttendingButton, attending.EnableNotAttendingButton));
                Assert.Equal(new GridLength(0), attending.firstColumn);

                attending.NotAttendCommand.Execute(null);
                EventsBackend.Until(() => attending.firstColumn.IsStar);
                Assert.Equal((true, false), (attending.EnableAttendingButton, attending.EnableNotAttendingButton));
                Assert.Equal(new GridLength(0), attending.SecondColumn);

                var again = Arrive(1);
                EventsBackend.Until(() => again.firstColumn.IsStar);
                Assert.Equal((true, false), (again.EnableAttendingButton, again.EnableNotAttendingButton));

                var unanswered = Arrive(2);
                EventsBackend.Until(() => unanswered.firstColumn.IsStar && unanswered.SecondColumn.IsStar);
                Assert.Equal((true, true), (unanswered.EnableAttendingButton, unanswered.EnableNotAttendingButton));
            }
        }

        [Fact]
        public void Without_a_readable_answer_both_buttons_stay_open()
        {
            using (new EventsBackend(new[] { EventsBackend.Event(1, 0, "09:00:00", 1) }))
            {
                PhoneScreen.IsOnline = false;
                var viewModel = Arrive(1);

                EventsBackend.Until(() => viewModel.firstColumn.IsStar && viewModel.SecondColumn.IsStar);
                Assert.Equal((true, true), (viewModel.EnableAttendingButton, viewModel.EnableNotAttendingButton));
                Assert.Equal("Event 1", viewModel.Title);
            }
        }

        /// <summary>The details page of a seeded event, arrived at as a tapped event is.</summary>
        private static EventDetailsPageViewModel Arrive(int n)
        {
            var viewModel = new EventDetailsPageViewModel(EventsBackend.Options, new RecordingNavigationService(), new EventsService());
            var item = new Event { Id = EventsBackend.Id(n), Name = "Event " + n, Latitude = -25.7461, Longitude = 28.2787 };
            viewModel.OnNavigatingTo(new NavigationParameters { { "item", item } });
            return viewModel;
        }
    }
}
