using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using Akavache;
using MelriTix.Core.Repositories;
using MelriTix.Core.Settings;
using MelriTix.Modules.Home.Views;
using Prism.Navigation;
using Xunit;

namespace RenvaNo.Tests.Home
{
    /// <summary>The home module's jobs, each done on the phone stand-in against the backend stand-in.</summary>
    [Collection("Preferences")]
    public class HomeJobTests
    {
        private static readonly string[] ConfiguredTilesSignedIn =
        {
            "Event Details", "Colleague Connect", "Agenda", "Notifications", "Check-In/Out",
            "Connect with Us", "Sponsors", "Speakers", "Attendees"
        };

        [Fact]
        public void Grid_shows_the_anonymous_tiles_signed_out_and_every_tile_but_register_then_the_module_items_signed_in()
        {
            using (var session = new HomeSession(signedIn: false))
            {
                Assert.Contains("== Home ==", session.Do("go /AppMasterDetailPage/NavigationPage/GridHomePage"));
                Assert.Equal(new[] { "Connect with Us", "Register" }, session.Tiles());
            }

            using (var session = new HomeSession(signedIn: true))
            {
                var screen = session.Do("screen");
                Assert.Contains("Mirirex Business Sales Conference", screen);
                Assert.Contains("Welcome Anna Botha", screen);
                Assert.Contains("The future is exciting.", screen);
                Assert.Contains("Ready?", screen);
                var tiles = session.Tiles();
                Assert.Equal(ConfiguredTilesSignedIn, tiles.Take(ConfiguredTilesSignedIn.Length));
                Assert.Contains("Conference documents", tiles.Skip(ConfiguredTilesSignedIn.Length));
            }
        }

        [Fact]
        public void Tiles_open_their_page_the_featured_event_and_the_external_app_and_show_the_unread_count()
        {
            using (var session = new HomeSession(signedIn: true, notificationBadge: 3))
            {
                Assert.StartsWith("3 ", session.Phone.View.Items.Single(i => i.Text.EndsWith("Notifications")).Text);

                Assert.Contains("== Agenda ==", session.Do("tap Agenda"));
                session.Do("back");
                var featured = session.Do("tap Event Details");
                Assert.Contains("== Mirirex Business Sales Conference ==", featured);
                Assert.Contains("Thu - 20 Jun 2019", featured);
                Assert.Contains("Starts 11:00:00", featured);
                session.Do("back");
                Assert.Contains(">> browser: whatsapp://send", session.Do("tap with Us"));
            }
        }

        [Fact]
        public void Pull_to_refresh_synchronises_the_modules_and_rebuilds_the_tiles()
        {
            using (var session = new HomeSession(signedIn: true))
            {
                // The libraries' cached list is emptied and the grid rebuilt from it when Home is opened again.
                BlobCacheProvider.LorverelBlobCache.InsertObject("LibraryContents", new List<object>()).Wait();
                session.Do("menu");
                session.Do("tap Home");
                Assert.DoesNotContain("Conference documents", session.Tiles());

                session.Do("pull");
                Assert.Contains("Conference documents", session.Tiles());
            }
        }

        [Fact]
        public void A_newer_version_on_the_backend_offers_the_store_on_first_appearing()
        {
            // Signed out, so the answer can be given before the grid first appears.
            using (var session = new HomeSession(signedIn: false, backendVersion: "1.0.1"))
            {
                session.Do("answer Update");
                var screen = session.Do("go /AppMasterDetailPage/NavigationPage/GridHomePage");
                Assert.Contains(">> confirm: New version available!", screen);
                Assert.Contains(">> browser: market://details", screen);
            }
        }

        [Fact]
        public void Side_menu_shows_the_stored_user_and_its_items_navigate()
        {
            using (var session = new HomeSession(signedIn: true))
            {
                var menu = session.Do("menu");
                Assert.Contains("Anna Botha", menu);
                Assert.Contains("anna.botha@testdomain.example", menu);
                Assert.Equal(new[] { "Home", "Profile" }, session.Tiles());

                session.Do("tap Profile");
                Assert.IsType(PageNavigationRegistry.GetPageType("ProfilePage"), session.Phone.CurrentPage);
                session.Do("menu");
                session.Do("tap Home");
                Assert.IsType<GridHomePage>(session.Phone.CurrentPage);
            }
        }

        [Fact]
        public void Logout_clears_the_token_and_leaves_only_the_login_page()
        {
            using (var session = new HomeSession(signedIn: true))
            {
                session.Do("menu");
                session.Do("tap Logout");
                Assert.Equal("", LorverelSettings.Token);
                Assert.IsType(PageNavigationRegistry.GetPageType("LoginPage"), session.Phone.CurrentPage);

                Assert.DoesNotContain("== Home ==", session.Do("back"));
                Assert.IsType(PageNavigationRegistry.GetPageType("LoginPage"), session.Phone.CurrentPage);
            }
        }
    }
}
