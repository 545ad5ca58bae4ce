using Xunit;

namespace RenvaNo.Tests.Contacts
{
    /// <summary>The colleague connect code read by the scanner: its user id is connected, and every failure is told.</summary>
    [Collection("Preferences")]
    public class ConnectCodeTests
    {
        [Theory]
        [InlineData("exampleco.eventapp:Contacts?action=Connect&UserId=3", ">> alert: You have successfully connected to Carla Naidoo")]
        [InlineData("exampleco.eventapp:Contacts?action=Connect&UserId=99", ">> alert: An error occured trying to connect, please check your connectivity and try again")]
        [InlineData("exampleco.eventapp:Contacts?action=Connect&UserId=three", ">> alert: An error occured trying to connect, please try again")]
        [InlineData("offline", ">> alert: Please connect to the internet and try again")]
        public void A_scanned_connect_code_connects_its_user_id_and_every_failure_is_told(string code, string shown)
        {
            using (var session = new ContactsSession())
            {
                session.Do("go AttendeeConnectPage");
                session.Do(code == "offline" ? "offline" : "scan " + code);
                Assert.Contains(shown, session.Do("tap Scan QR Code"));
            }
        }
    }
}
