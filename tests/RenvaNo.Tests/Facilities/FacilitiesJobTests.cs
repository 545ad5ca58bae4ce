using System.Linq;
using Newtonsoft.Json.Linq;
using MelriTix.Core.Controls;
using StandIn;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xunit;

namespace RenvaNo.Tests.Facilities
{
    /// <summary>The facilities module's jobs, each done on the phone stand-in against the backend stand-in.</summary>
    [Collection("Preferences")]
    public class FacilitiesJobTests
    {
        private const string Clinic = "50000000-0000-4000-8000-000000000001";
        private const string FoodCourt = "50000000-0000-4000-8000-000000000003";
        private const string Keynote = "e0000000-0000-4000-8000-000000000002";

        [Fact]
        public void The_list_shows_active_facilities_nearest_first_searches_filters_by_type_refreshes_and_opens_details_and_map()
        {
            using (var session = new FacilitiesSession())
            {
                Assert.Contains("== Facilities ==", session.Do("go FacilitiesListPage"));
                var rows = session.Rows();
                Assert.Equal(3, rows.Count);
                Assert.StartsWith("Venue clinic", rows[0]);
                Assert.StartsWith("Food court", rows[1]);
                Assert.StartsWith("Parking P3", rows[2]);

                session.Do("type Search thandi");
                Assert.StartsWith("Food court", session.Rows().Single());
                session.Do("type Search gate 3");
                Assert.StartsWith("Parking P3", session.Rows().Single());
                session.Do("type Search");

                session.Do("tap Medical");
                Assert.StartsWith("Venue clinic", session.Rows().Single());
                session.Do("row 1");
                session.Do("back");
                Assert.StartsWith("Venue clinic", session.Rows().Single());
                session.Do("pull");
                Assert.Equal(3, session.Rows().Count);

                Assert.Contains("== Food court ==", session.Do("row 2"));
                session.Do("back");
                session.Do("tap fa_map.png");
                Assert.Equal("FacilityMapPage", session.Phone.CurrentPage.GetType().Name);
            }
        }

        [Fact]
        public void Facility_types_missed_while_offline_show_on_the_next_visit()
        {
            using (var session = new FacilitiesSession())
            {
                session.Do("offline");
                Assert.DoesNotContain("toolbar: Medical", session.Do("go FacilitiesListPage"));
                session.Do("online");
                session.Do("back");
                Assert.Contains("toolbar: Medical", session.Do("go FacilitiesListPage"));
            }
        }

        [Fact]
        public void The_map_has_a_pin_per_facility_and_a_tapped_pin_opens_its_details()
        {
            using (var session = new FacilitiesSession())
            {
                session.Do("go FacilitiesListPage");
                var screen = session.Do("tap fa_map.png");
                Assert.Contains("[1] pin: Venue clinic · 0124440100\n[2] pin: Food court · 0124440300\n[3] pin: Parking P3 · 0124440200", screen);
                var map = (PelrivikCustomMap)session.Phone.CurrentPage.FindByName<StackLayout>("facilitiesLayout").Children.Single();
                Assert.Equal(new Position(-25.747, 28.2775), map.CustomPins.Last().Position);

                session.Do("tap Food court");
                Assert.Contains("== Food court ==", session.Do("screen"));
            }
        }

        [Fact]
        public void Details_show_the_facility_its_pin_and_comments_call_email_navigate_and_open_a_photo()
        {
            using (var session = new FacilitiesSession())
            {
                session.Do("go FacilitiesListPage");
                var screen = session.Do("row 1");
                Assert.Contains("== Venue clinic ==", screen);
                Assert.Contains("Building 3, Meiring Naude Rd", screen);
                Assert.Contains("Sister Mokoena", screen);
                Assert.Contains("Ben Mokoena · Friendly staff, quick help.", screen);
                Assert.DoesNotContain("The entrance is at the back.", screen);
                var map = (PelrivikCustomMap)session.Phone.CurrentPage.FindByName<StackLayout>("FacilityMap").Children.Single();
                Assert.Equal(new Position(-25.7458, 28.2791), map.CustomPins.Single().Position);

                Assert.Contains(">> dialer: 0124440100", session.Do("tap 0124440100"));
                Assert.Contains(">> browser: mailto:clinic@venue.example", session.Do("tap clinic@venue.example"));
                Assert.Contains(">> map: -25.7458, 28.2791", session.Do("tap Navigate to Address"));

                Assert.Contains("The entrance is at the back.", session.Do("tap fileApi/get/1"));
                Assert.Equal("PelrivikImageCarouselPage", session.Phone.CurrentPage.Parent.GetType().Name);
            }
        }

        [Fact]
        public void Details_of_a_facility_without_coordinates_show_and_keep_working_when_its_map_moves()
        {
            var dataFile = AppSession.Seed(seed =>
            {
                var foodCourt = (JObject)seed["stations"].Single(s => (string)s["Id"] == FoodCourt);
                foodCourt.Remove("Latitude");
                foodCourt.Remove("Longitude");
            });
            using (var session = new FacilitiesSession(dataFile))
            {
                session.Do("go FacilitiesListPage");
                Assert.Contains("Food court", session.Do("row " + (session.Rows().FindIndex(r => r.StartsWith("Food court")) + 1)));
                var map = (PelrivikCustomMap)session.Phone.CurrentPage.FindByName<StackLayout>("FacilityMap").Children.Single();
                map.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(-25.7458, 28.2791), Distance.FromKilometers(1)));
                Assert.Contains(">> dialer: 0124440300", session.Do("tap 0124440300"));
                Assert.Empty(session.Phone.Errors);
            }
        }

        [Fact]
        public void A_new_comment_with_or_without_a_photo_is_stored_and_shown_on_return_and_offline_says_so()
        {
            using (var session = new FacilitiesSession())
            {
                session.Do("go FacilitiesListPage");
                session.Do("row 1");
                session.Do("tap Comment");
                session.Do("type Comment Clean and quiet waiting room");
                var screen = session.Do("tap Submit");
                Assert.Contains(">> toast: Successful!", screen);
                Assert.True(screen.IndexOf("Friendly staff") < screen.IndexOf("Anna Botha · Clean and quiet waiting room"));

                var photo = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "renvano-facility-photo.jpg");
                System.IO.File.WriteAllBytes(photo, new byte[] { 0xFF, 0xD8, 0xFF, 0xE0, 1, 2, 3 });
                session.Do("answer Choose from gallery");
                session.Do("answer " + photo);
                Assert.Contains("image: " + photo, session.Do("tap Photo"));
                session.Do("type Comment Entrance");
                screen = session.Do("tap Submit");
                Assert.Equal(2, screen.Substring(0, screen.IndexOf("Contact details")).Split("image: http").Length - 1);

                var stored = session.StoredComments(Clinic);
                Assert.Contains(stored, c => (string)c["Text"] == "Clean and quiet waiting room" && (long)c["PostedByUserId"] == 1);
                Assert.Contains(stored, c => (string)c["Text"] == "Entrance" && (long)c["ImageId"] > 1);

                session.Do("offline");
                session.Do("tap Comment");
                session.Do("type Comment Offline words");
                screen = session.Do("tap Submit");
                Assert.Contains(">> toast: No internet", screen);
                Assert.Contains("== Comments ==", screen);
            }
        }

        [Fact]
        public void A_rating_of_a_facility_or_an_event_is_stored_and_a_second_facility_rating_is_refused()
        {
            using (var session = new FacilitiesSession())
            {
                session.Do("go FacilitiesListPage");
                session.Do("row 2");
                Assert.Contains("Tap a star to rate", session.Do("tap Rate"));
                Assert.Contains("Very good", session.Do("tap 4"));
                session.Do("type Description Good coffee");
                Assert.Contains(">> toast: Successful!", session.Do("tap Submit"));
                var rating = session.StoredComments(FoodCourt).Single();
                Assert.Equal((4, "Good coffee", 1L), ((int)rating["Rating"], (string)rating["Text"], (long)rating["PostedByUserId"]));

                Assert.Contains(">> alert: You have already rated the facility", session.Do("tap Rate"));

                session.Do("go /AppMasterDetailPage/NavigationPage/EventGroupedListPage");
                session.Do("row 2");
                session.Do("tap Rate");
                session.Do("tap 3");
                Assert.Contains(">> toast: Successful!", session.Do("tap Submit"));
                Assert.Equal(3, (int)session.StoredComments(Keynote).Single(c => (long)c["PostedByUserId"] == 1)["Rating"]);
            }
        }

        [Fact]
        public void A_rating_is_not_taken_before_a_star_is_chosen_nor_when_its_save_fails()
        {
            using (var session = new FacilitiesSession())
            {
                session.Do("go FacilitiesListPage");
                session.Do("row 2");
                session.Do("tap Rate");
                session.Do("type Description Good coffee");
                Assert.Contains("(Submit) disabled", session.Do("tap Submit"));
                Assert.Empty(session.StoredComments(FoodCourt));

                session.Do("tap 4");
                session.StopBackend();
                var screen = session.Do("tap Submit");
                Assert.Contains(">> toast: Failed to send comment", screen);
                Assert.DoesNotContain("Good coffee", screen);
                Assert.Contains("Tap a star to rate", session.Do("tap Rate"));
            }
        }
    }
}
