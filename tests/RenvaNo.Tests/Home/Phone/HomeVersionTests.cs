using Xunit;

namespace RenvaNo.Tests.Home
{
    /// <summary>The version comparison of the update check, on the phone stand-in against the backend stand-in.</summary>
    [Collection("Preferences")]
    public class HomeVersionTests
    {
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
