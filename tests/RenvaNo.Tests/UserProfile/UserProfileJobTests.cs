using System.IO;
using System.Linq;
using MelriTix.Core.Settings;
using MelriTix.Modules.UserProfile.Options;
using MelriTix.Modules.UserProfile.ViewModels;
using StandIn;
using Xunit;

namespace RenvaNo.Tests.UserProfile
{
    /// <summary>
    /// The login and profile jobs, each through the app on the phone stand-in against the backend
    /// stand-in.
    /// </summary>
    [Collection("Preferences")]
    public class UserProfileJobTests
    {
        [Fact]
        public void The_apps_profile_page_registers_the_user_and_opens_the_home_grid()
        {
            using (var phone = new ProfilePhone())
            {
                phone.Do("type \"First name\" Thabo", "type \"Last name\" Mbeki", "type \"Mobile number\" 0825551234", "offline", "tap Submit");
                Assert.True(phone.Shows("A network error occurred"));
                Assert.Equal("Register", phone.Page.Title);

                phone.Do("online", "type Email thabo@example.org", "tap Submit");

                Assert.True(phone.OnHomeGrid());
                var me = phone.Me(SheshaSettings.Token);
                Assert.Equal("Mbeki", me.GetProperty("Lastname").GetString());
                Assert.Equal("thabo@example.org", me.GetProperty("Email").GetString());
                var profile = phone.Do("go NavigationPage/ProfilePage");
                Assert.Contains("entry \"Last name\": Mbeki", profile);
                Assert.Contains("entry \"Email\": thabo@example.org", profile);
            }
        }

        [Fact]
        public void The_town_picker_lists_and_filters_the_towns_and_hands_the_chosen_one_back()
        {
            using (var phone = new ProfilePhone())
            {
                phone.Do("go TownPicker");
                Assert.True(phone.Shows("row 1: Accra\n  row 2: Centurion"));

                var filtered = phone.Do("type \"Search towns\" JOHANN");
                Assert.Contains("row 1: Johannesburg", filtered);
                Assert.DoesNotContain("row 2", filtered);

                phone.Do("row 1");
                Assert.Equal("Johannesburg", ((UserProfilePageViewModel)phone.Page.BindingContext).UserProfile.TownName);
            }
        }

        [Fact]
        public void The_town_picker_keeps_the_towns_it_had_when_a_later_request_fails()
        {
            using (var phone = new ProfilePhone())
            {
                phone.Do("go TownPicker");
                Assert.True(phone.Shows("row 1: Accra"));
                phone.Do("back", "offline", "go TownPicker", "back");

                phone.Do("go TownPicker");

                Assert.True(phone.Shows("row 1: Accra"));
            }
        }

        [Fact]
        public void The_login_page_signs_in_with_user_at_domain_and_opens_the_home_grid()
        {
            using (var phone = new ProfilePhone(LoginType.UsernamePassword))
            {
                phone.Do("tap Login with verification code");
                Assert.True(phone.On("LoginWithCellNumberPage"));
                phone.Do("back");
                Assert.Contains("followed by the domain", phone.Do("type Username anna.botha", "type Password Anna#2024", "tap Login"));
                phone.Do("type Username anna.botha@testdomain.example", "type Password wrong", "tap Login");
                Assert.True(phone.Shows("Invalid username and/or password."));

                phone.Do("type Password Anna#2024", "tap Login");

                Assert.True(phone.OnHomeGrid());
                Assert.Equal("Botha", SheshaSettings.GetUserInfo().Lastname);
                Assert.Equal("Anna#2024", SheshaSettings.Password);
                Assert.DoesNotContain("Anna#2024", File.ReadAllText(Path.Combine(PhoneStorage.DataFolder, "preferences.json")));
            }
        }

        [Fact]
        public void The_code_sent_to_the_email_opens_the_profile_of_its_employee()
        {
            using (var phone = new ProfilePhone(LoginType.Otp, OtpWith.Email))
            {
                phone.Do("type Email eve.smith@partner.example", "tap Send");
                Assert.True(phone.On("VerificationCodePage"));
                Assert.Contains("Please connect to the internet in order to log in", phone.Do("offline", "tap Verify", "online"));
                Assert.False(((VerificationCodePageViewModel)phone.Page.BindingContext).IsBusy);
                phone.Do("type \"Verification code\" 000000", "tap Verify");
                Assert.True(phone.Shows("The verification code is not correct"));

                phone.Do($"type \"Verification code\" {phone.SentCode("eve.smith@partner.example")}", "tap Verify");

                Assert.True(phone.On("ProfilePage"));
                Assert.Contains("entry \"First name\": Eve", phone.Do("screen"));
            }
        }

        [Fact]
        public void The_register_page_names_each_bad_field_then_registers_and_signs_in()
        {
            using (var phone = new ProfilePhone(LoginType.UsernamePassword))
            {
                phone.Do("tap Register");
                Assert.Contains("Please enter valid first name", phone.Do("tap Register"));
                Assert.Contains("Please enter valid last name", phone.Do("type \"First name\" Zola", "tap Register"));
                Assert.Contains("Please enter valid email", phone.Do("type \"Last name\" Dube", "type Email zola@", "tap Register"));
                Assert.Contains("Please enter valid phone number", phone.Do("type Email zola.dube@partner.example", "tap Register"));
                Assert.Contains("Please enter a valid password", phone.Do("type \"Cell phone\" 0712345678", "tap Register"));
                Assert.Contains("Please confirm the password", phone.Do("type Password pw1", "tap Register"));
                Assert.Contains("should be the same", phone.Do("type \"Confirm password\" pw2", "tap Register"));

                phone.Do("type \"Confirm password\" pw1", "tap Register");

                Assert.True(phone.OnHomeGrid());
                Assert.True(phone.SignsIn("zola.dube@partner.example", "pw1"));
            }
        }

        [Fact]
        public void The_register_page_sends_a_known_email_back_to_login()
        {
            using (var phone = new ProfilePhone(LoginType.UsernamePassword))
            {
                phone.Do("tap Register", "type \"First name\" Anna", "type \"Last name\" Botha", "type Email anna.botha@testdomain.example",
                    "type \"Cell phone\" 0712345678", "type Password pw1", "type \"Confirm password\" pw1", "tap Register");

                Assert.True(phone.Shows("Account exits: Please use your email to login"));
                Assert.Equal("RegisterPage", phone.Page.GetType().Name);
            }
        }

        [Fact]
        public void The_profile_page_sets_the_password_and_uploads_the_picture()
        {
            var picture = Path.GetTempFileName();
            File.WriteAllBytes(picture, new byte[] { 0xFF, 0xD8, 0xFF, 0xE0, 1, 2, 3, 0xFF, 0xD9 });
            using (var phone = new ProfilePhone(LoginType.Otp, OtpWith.Email))
            {
                phone.Do("type Email eve.smith@partner.example", "tap Send");
                Assert.True(phone.On("VerificationCodePage"));
                phone.Do($"type \"Verification code\" {phone.SentCode("eve.smith@partner.example")}", "tap Verify");
                Assert.True(phone.On("ProfilePage"));
                phone.Do("answer Choose from gallery", $"answer {picture}", "tap 1");
                Assert.Contains("password and confirm password are the same",
                    phone.Do("type Password Eve#2025", "type \"Confirm password\" Eve#2024", "tap Register"));

                phone.Do("type \"Confirm password\" Eve#2025", "tap Register");

                Assert.True(phone.OnHomeGrid());
                Assert.True(phone.SignsIn("eve.smith@partner.example", "Eve#2025"));
                var imageId = phone.Me(SheshaSettings.Token).GetProperty("ImageId").GetInt64();
                Assert.NotEqual(0, imageId);
                Assert.Equal(imageId, SheshaSettings.GetUserInfo().ImageId);
                Assert.Contains("entry \"First name\": Eve", phone.Do("go NavigationPage/ProfilePage"));
                Assert.Equal("Update", phone.Page.Title);
            }
            File.Delete(picture);
        }

        [Fact]
        public void An_invited_user_without_a_password_activates_the_account_with_the_verified_code_alone()
        {
            var seed = AppSession.Seed(data => data["users"].Single(u => (string)u["Email"] == "eve.smith@partner.example")["Password"] = null);
            using (var phone = new ProfilePhone(LoginType.Otp, OtpWith.Email, seed))
            {
                phone.Do("go ProfilePage", "type Email nobody@nowhere.example", "type Password Eve#2025", "type \"Confirm password\" Eve#2025", "tap Register");
                Assert.True(phone.Shows("An error occured when activating your account"));
                Assert.Equal("ProfilePage", phone.Page.GetType().Name);
                Assert.Equal("", SheshaSettings.Token);

                phone.Do("back", "type Email eve.smith@partner.example", "tap Send");
                Assert.True(phone.On("VerificationCodePage"));
                phone.Do($"type \"Verification code\" {phone.SentCode("eve.smith@partner.example")}", "tap Verify");
                Assert.True(phone.On("ProfilePage"));
                phone.Do("type Password Eve#2025", "type \"Confirm password\" Eve#2025", "tap Register");

                Assert.True(phone.OnHomeGrid());
                Assert.True(phone.SignsIn("eve.smith@partner.example", "Eve#2025"));
            }
        }

        [Fact]
        public void The_forgot_password_page_checks_the_email_and_sends_a_known_one()
        {
            using (var phone = new ProfilePhone())
            {
                phone.Do("go ForgotPasswordPage");
                Assert.Contains("Please enter your email.", phone.Do("tap Send"));
                Assert.Contains("Please enter correct email.", phone.Do("type Email nobody", "tap Send"));
                phone.Do("type Email nobody@nowhere.example", "tap Send");
                Assert.True(phone.Shows("could not find an account"));
                phone.Do("type Email ben.mokoena@testdomain.example", "tap Send");
                Assert.True(phone.Shows("toast: Password reset instructions"));
                phone.Do("offline", "tap Send");
                Assert.True(phone.Shows("Please connect to the internet and try again"));
            }
        }
    }
}
