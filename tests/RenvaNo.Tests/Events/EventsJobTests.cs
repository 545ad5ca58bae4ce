using System.Linq;
using MelriTix.Core.Controls;
using MelriTix.Modules.Events.Models;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xunit;

namespace RenvaNo.Tests.Events
{
    /// <summary>The events module's jobs, each done on the phone stand-in against the backend stand-in.</summary>
    [Collection("Preferences")]
    public class EventsJobTests
    {
        private static readonly Position Venue = new Position(-25.7461, 28.2787);

        /// <summary>The event the rating page was opened with.</summary>
        private static string RatedEvent(Page page) =>
            ((Event)page.BindingContext.GetType().GetProperty("Event").GetValue(page.BindingContext)).Name;

        [Fact]
        public void Event_details_show_the_featured_or_tapped_event_its_map_and_answer_and_store_a_new_answer()
        {
            using (var session = new EventsSession())
            {
                var featured = session.Do("tap Event Details");
                Assert.Contains("== Mirirex Business Sales Conference ==", featured);
                Assert.Contains("Thandi Nkosi", featured);
                Assert.DoesNotContain("(Attend)", featured);
                session.Do("back");

                session.Do("go EventCategoriesPage");
                session.Do("tap All Events");
                var screen = session.Do("row 2");
                Assert.Contains("== Opening keynote: Selling in 2030 ==", screen);
                Assert.Contains("Starts 09:00:00", screen);
                Assert.Contains("Ends 10:30:00", screen);
                Assert.Contains("Main Hall", screen);
                Assert.Contains("How buyers will buy", screen);
                Assert.Contains("Dr Lindiwe Dlamini", screen);
                Assert.Contains("(Attend) disabled", screen);

                var map = (PelrivikCustomMap)session.Phone.CurrentPage.FindByName<StackLayout>("mapView").Children.Single();
                Assert.Equal(Venue, map.MapRegion.Center);
                Assert.Equal(Venue, map.CustomPins.Single().Position);

                Assert.Contains("(Not attending) disabled", session.Do("tap Not attending"));
                session.Do("back");
                Assert.Contains("(Not attending) disabled", session.Do("row 2"));

                Assert.Contains(">> map: -25.7461, 28.2787", session.Do("tap Navigate to address"));
                session.Do("tap Rate");
                Assert.Equal("RatingPage", session.Phone.CurrentPage.GetType().Name);
                Assert.Equal("Opening keynote: Selling in 2030", RatedEvent(session.Phone.CurrentPage));
            }
        }

        [Fact]
        public void The_agenda_lists_active_events_by_day_searches_presenters_refreshes_and_opens_a_speaker()
        {
            using (var session = new EventsSession())
            {
                Assert.Contains("== Agenda ==", session.Do("go EventGroupedListPage"));
                var rows = session.Rows();
                Assert.Equal(6, rows.Count);
                Assert.DoesNotContain(rows, r => r.Contains("Golf day"));
                Assert.Contains("Registration and welcome coffee", rows[0]);
                Assert.Contains("Closing session and awards", rows[5]);
                Assert.Equal(new[] { 0, 3, 5 }, Enumerable.Range(0, 6).Where(i => rows[i].Contains(" - ")));

                session.Do("type \"Search by presenter\" van wyk");
                Assert.Contains("Key accounts masterclass", session.Rows().Single());
                session.Do("type \"Search by presenter\" ");
                session.Do("pull");
                Assert.Equal(6, session.Rows().Count);

                var screen = session.Do("row 2");
                Assert.Contains("== Opening keynote: Selling in 2030 ==", screen);
                Assert.Contains("(Attend) disabled", screen);
                Assert.Contains("(Not attending) disabled", session.Do("tap Not attending"));
                session.Do("tap Rate");
                Assert.Equal("Opening keynote: Selling in 2030", RatedEvent(session.Phone.CurrentPage));
            }
        }

        [Fact]
        public void Without_a_list_to_show_the_agenda_and_categories_say_no_events_and_a_pull_stops_refreshing()
        {
            using (var session = new EventsSession())
            {
                session.Do("offline");
                Assert.Contains("No events found", session.Do("go EventGroupedListPage"));
                session.Do("pull");
                Assert.False(session.Phone.CurrentPage.FindByName<ListView>("eventListView").IsRefreshing);

                Assert.Contains("No events found", session.Do("go EventCategoriesPage"));
                Assert.Empty(session.Phone.Errors);
            }
        }

        [Fact]
        public void Event_categories_count_each_category_and_open_its_events()
        {
            using (var session = new EventsSession())
            {
                var screen = session.Do("go EventCategoriesPage");
                Assert.Contains("(Conferences (4))", screen);
                Assert.Contains("(Team Building (3))", screen);
                Assert.Contains("(All Events (7))", screen);

                session.Do("tap Conferences");
                Assert.Equal(4, session.Rows().Count);
                session.Do("type Search gala");
                Assert.Empty(session.Rows());
                session.Do("type Search ");
                Assert.Equal(4, session.Rows().Count);
                session.Do("back");
                session.Do("tap Team Building");
                var teamBuilding = session.Rows();
                Assert.Equal(3, teamBuilding.Count);
                Assert.Contains("Gala dinner", teamBuilding[1]);
                session.Do("back");

                Assert.Contains("== Team building: the amazing race ==", session.Do("row 3"));
            }
        }

        [Fact]
        public void A_scanned_location_code_checks_in_or_out_and_anything_else_goes_back()
        {
            using (var session = new EventsSession())
            {
                session.Do("go EventCategoriesPage");
                Assert.Contains(">> scanner:", session.Do("go EventQRCodeScanPage"));
                Assert.Contains(">> alert: You have successfully Checked In", session.Do("scan https://venue.example/checkin?locationId=101"));
                session.Do("back");
                session.Do("go EventQRCodeScanPage");
                Assert.Contains(">> alert: You have successfully Checked Out", session.Do("scan https://venue.example/checkout?LOCATIONID=101"));
                session.Do("back");

                session.Do("go EventQRCodeScanPage");
                var screen = session.Do("scan https://venue.example/welcome");
                Assert.Contains("== Event Categories ==", screen);
                Assert.Contains(">> alert: Unrecognised QR Code", screen);

                session.Do("offline");
                screen = session.Do("go EventQRCodeScanPage");
                Assert.Contains("== Event Categories ==", screen);
                Assert.Contains(">> alert: Please connect to the internet and try again", screen);
            }
        }

        [Fact]
        public void A_location_code_is_read_after_its_last_equals_sign()
        {
            using (var session = new EventsSession())
            {
                session.Do("go EventCategoriesPage");
                session.Do("go EventQRCodeScanPage");
                Assert.Contains(">> alert: You have successfully Checked In", session.Do("scan checkin:locationid=7=101"));
                session.Do("back");

                session.Do("go EventQRCodeScanPage");
                Assert.Contains(">> alert: An error occured trying to process the request", session.Do("scan checkin?locationId=999"));
                session.Do("back");

                session.Do("go EventQRCodeScanPage");
                var screen = session.Do("scan checkin?locationId=101&gate=north");
                Assert.Contains("== Event Categories ==", screen);
                Assert.Contains(">> alert: An error occured trying to process your request", screen);
            }
        }
    }
}
