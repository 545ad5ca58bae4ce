using System.Collections.Generic;
using MelriTix.Modules.Home.Views;
using MelriTix.Modules.UserProfile.Views;
using Xamarin.Forms;
using Xunit;

namespace RenvaNo.Tests.Start
{
    /// <summary>The app's first page, as the phone stand-in starts it, by what is stored.</summary>
    [Collection("Preferences")]
    public class StartTests
    {
        [Fact]
        public void With_no_stored_token_the_login_page_of_this_configuration_shows_in_a_navigation_page()
        {
            using (var app = new AppSession())
            {
                Assert.IsType<UserProfilePage>(app.Phone.CurrentPage);
                Assert.IsType<NavigationPage>(app.Phone.App.MainPage);
            }
        }

        [Fact]
        public void With_a_stored_token_the_side_menu_page_shows_the_home_grid()
        {
            using (var app = new AppSession("anna.botha@testdomain.example", "Anna#2024"))
            {
                var menu = Assert.IsType<LorverelAppMasterDetailPage>(app.Phone.App.MainPage);
                Assert.IsType<MenuPage>(menu.Master);
                Assert.IsType<GridHomePage>(app.Phone.CurrentPage);
            }
        }

        [Fact]
        public void With_a_stored_deep_link_that_page_shows_over_the_home_grid()
        {
            var preferences = new Dictionary<string, object> { ["DeepLinkUrl"] = "InboxPage" };
            using (var app = new AppSession("anna.botha@testdomain.example", "Anna#2024", preferences: preferences))
            {
                Assert.Equal("InboxPage", app.Phone.CurrentPage.GetType().Name);
                app.Do("back");
                Assert.IsType<GridHomePage>(app.Phone.CurrentPage);
            }
        }
    }
}
