using Xunit;

namespace RenvaNo.Tests.Home
{
    /// <summary>The rules the home jobs rest on: filtering by sign-in state, and the version comparison.</summary>
    [Collection("Preferences")]
    public class HomeRuleTests
    {
        [Fact]
        public void A_blank_token_counts_as_signed_out_for_the_tiles_and_the_side_menu()
        {
            using (var session = new HomeSession(signedIn: true, token: "  "))
            {
                Assert.Equal(new[] { "Connect with Us", "Register" }, session.Tiles());

                var menu = session.Do("menu");
                Assert.Equal(new[] { "Home" }, session.Tiles());
                Assert.Contains("Logout", menu);
            }
        }

        [Fact]
        public void The_installed_version_on_the_backend_asks_nothing()
        {
            using (var session = new HomeSession(signedIn: true, backendVersion: "1.0.0"))
            {
                Assert.DoesNotContain(">> confirm:", session.Do("screen"));
            }
        }

        [Fact]
        public void Declining_a_newer_version_closes_the_app()
        {
            using (var session = new HomeSession(signedIn: true, backendVersion: "1.0.1"))
            {
                var screen = session.Do("screen");
                Assert.Contains(">> confirm: New version available!", screen);
                Assert.Contains(">> closed: the app closed", screen);
            }
        }
    }
}
