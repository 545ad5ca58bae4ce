using System.Linq;
using Xamarin.Forms;
using ZXing.Net.Mobile.Forms;
using Xunit;

namespace RenvaNo.Tests.Contacts
{
    /// <summary>The contacts module's jobs, each done on the phone stand-in against the backend stand-in.</summary>
    [Collection("Preferences")]
    public class ContactsJobTests
    {
        [Fact]
        public void Speakers_list_the_active_speakers_search_refresh_call_and_open_one()
        {
            using (var session = new ContactsSession())
            {
                Assert.Contains("== Speakers ==", session.Do("go ContactsListPage"));
                Assert.Equal(new[] { "Lindiwe Dlamini", "Pieter van Wyk", "Sipho Ndlovu" }, session.RowNames());

                session.Do("type Search PIE");
                Assert.Equal(new[] { "Pieter van Wyk" }, session.RowNames());

                session.Do("pull");
                Assert.Equal(3, session.RowNames().Count);

                Assert.Contains(">> dialer: 0124440001", session.TapInRow(1, "Call"));
                Assert.Contains("== Keynote speaker ==", session.Do("row 1"));
            }
        }

        [Fact]
        public void Contact_details_show_the_fields_and_call_mail_whatsapp_and_chat()
        {
            using (var session = new ContactsSession())
            {
                session.Do("go ContactsListPage");
                var screen = session.Do("row 2");
                Assert.Contains("== Head of Key Accounts ==", screen);
                Assert.Contains("pieter.vanwyk@testdomain.example", screen);
                Assert.Contains("0124440002", screen);

                Assert.Contains(">> dialer: 0720002222", session.Do("tap Call"));
                Assert.Contains(">> dialer: 0124440002", session.Do("tap Call office"));
                Assert.Contains(">> browser: mailto:pieter.vanwyk@testdomain.example", session.Do("tap Email"));
                var whatsApp = session.Do("tap WhatsApp");
                Assert.Contains(">> browser: whatsapp://send", whatsApp);
                Assert.Contains("phone=+27720002222", whatsApp);
                Assert.Contains("== Pieter van Wyk ==", session.Do("tap Chat"));

                session.Do("back");
                session.Do("back");
                session.Do("row 3");
                Assert.Contains("does not seem to have a reachable cellphone number", session.Do("tap Chat"));
            }
        }

        [Fact]
        public void Sponsors_list_the_sponsors_and_their_links_open()
        {
            using (var session = new ContactsSession())
            {
                Assert.Contains("== Sponsors ==", session.Do("go SponsorsListPage"));
                Assert.Equal(new[] { "Acme Logistics", "Northwind Bank" }, session.RowNames());

                Assert.Contains("== Gold sponsor ==", session.Do("row 1"));
                session.Do("tap Twitter");
                Assert.Contains("https://twitter.example/acme", session.Do("wait 1000"));
                session.Do("back");
                Assert.Contains(">> browser: https://linkedin.example/acme", session.Do("tap LinkedIn"));
            }
        }

        [Fact]
        public void Attendees_list_named_users_sorted_search_refresh_and_open_one()
        {
            using (var session = new ContactsSession())
            {
                Assert.Contains("== Attendees ==", session.Do("go UsersListPage"));
                Assert.Equal(new[] { "Anna Botha", "Ben Mokoena", "Carla Naidoo", "Eve Smith" }, session.RowNames());

                session.Do("type Search ben");
                Assert.Equal(new[] { "Ben Mokoena" }, session.RowNames());

                session.Do("pull");
                Assert.Equal(4, session.RowNames().Count);

                var screen = session.Do("row 2");
                Assert.Contains("== Key Account Manager ==", screen);
                Assert.Contains("Johannesburg", screen);
                Assert.Contains("0827654321", screen);
            }
        }

        [Fact]
        public void Colleague_connect_shows_my_code_and_connects_a_scanned_colleague()
        {
            using (var session = new ContactsSession())
            {
                session.Do("go AttendeeConnectPage");
                Assert.Equal(new[] { "Ben Mokoena" }, session.RowNames());
                var code = session.Phone.CurrentPage.Descendants().OfType<ZXingBarcodeImageView>().Single();
                Assert.Equal("exampleco.eventapp:Contacts?action=Connect&UserId=1", code.BarcodeValue);

                session.Do("scan exampleco.eventapp:Contacts?action=Connect&UserId=3");
                Assert.Contains(">> alert: You have successfully connected to Carla Naidoo", session.Do("tap Scan QR Code"));
                Assert.Equal(new[] { "Ben Mokoena", "Carla Naidoo" }, session.RowNames());

                session.Do("back");
                session.Do("go AttendeeConnectPage");
                Assert.Equal(new[] { "Ben Mokoena", "Carla Naidoo" }, session.RowNames());

                session.Do("scan https://example.com/welcome");
                session.Do("tap Scan QR Code");
                Assert.Contains(">> toast: Unrecognised QR Code", session.Do("wait 1500"));
            }
        }

        [Fact]
        public void Employee_directory_searches_the_backend_and_the_other_lists_open_by_name()
        {
            using (var session = new ContactsSession())
            {
                Assert.Contains("== Employee Directory ==", session.Do("go EmployeeDirectoryPage"));
                session.Do("type Search sponsor");
                Assert.Equal(new[] { "Acme Logistics", "Northwind Bank" }, session.RowNames());

                session.Do("back");
                session.Do("go TabbedContactPage");
                Assert.Equal(8, session.RowNames().Count);
                Assert.DoesNotContain("Johan Venter", session.RowNames());
                Assert.Contains(">> dialer: 0124440001", session.TapInRow(1, "Call"));

                session.Do("back");
                var screen = session.Do("go NomineesListPage");
                Assert.Contains("== Nominees ==", screen);
                Assert.Equal(new[] { "Grace Mensah", "Thabo Sithole" }, session.RowNames());
            }
        }
    }
}
