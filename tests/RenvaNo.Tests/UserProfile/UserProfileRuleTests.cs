using MelriTix.Core.Services;
using MelriTix.Core.Settings;
using MelriTix.Modules.UserProfile.Options;
using MelriTix.Modules.UserProfile.Services;
using Unity;
using Xunit;
using UserProfileModel = MelriTix.Core.Models.UserProfile;

namespace RenvaNo.Tests.UserProfile
{
    /// <summary>
    /// The rules the login and profile jobs rest on: where tokens are kept, the checks made before
    /// anything is sent, and the answer to an email that gets no code.
    /// </summary>
    [Collection("Preferences")]
    public class UserProfileRuleTests
    {
        private static IAuthenticationService Service => ModuleLoader.Container.Resolve<IAuthenticationService>();

        [Fact]
        public void A_granted_token_is_stored_and_a_refused_one_stores_none()
        {
            using (var phone = new ProfilePhone())
            {
                Assert.True(Service.GetTokenAsync("anna.botha@testdomain.example", "wrong").Result.HasError);
                Assert.Equal("", SheshaSettings.Token);

                var granted = Service.GetTokenAsync("anna.botha@testdomain.example", "Anna#2024").Result;

                Assert.Equal(granted.Result.AccessToken, SheshaSettings.Token);
                Assert.Equal("Botha", phone.Me(SheshaSettings.Token).GetProperty("Lastname").GetString());
            }
        }

        [Fact]
        public void Without_full_domain_names_discovery_keeps_the_backend_it_finds_and_a_name_without_domain_is_sent_as_it_is()
        {
            using (var phone = new ProfilePhone())
            {
                ModuleLoader.Container.Resolve<IUserModuleConfiguration>().UseFullDomainUsername = false;
                SheshaSettings.BackendUrl = "";

                Service.GetTokenAsync("anna.botha@testdomain.example", "Anna#2024").Wait();
                Assert.Equal("http://test.conference.example", SheshaSettings.BackendUrl);
                Assert.Equal("@testdomain.example", SheshaSettings.Domain);

                Assert.Equal(400, Service.GetTokenAsync("anna.botha", "Anna#2024").Result.Error.StatusCode);
            }
        }

        [Fact]
        public void A_first_profile_save_posts_and_keeps_the_mobile_token_and_a_later_one_updates_under_it()
        {
            using (var phone = new ProfilePhone())
            {
                var profile = new UserProfileModel { AppUsername = "app-user-1", AppInstanceId = "instance-1", Firstname = "Lindi" };

                var saved = Service.SaveUserProfileAsync(profile).Result;
                var token = SheshaSettings.Token;
                Assert.NotEqual("", token);
                Assert.Equal("Lindi", phone.Me(token).GetProperty("Firstname").GetString());

                saved.Lastname = "Zulu";
                Service.SaveUserProfileAsync(saved).Wait();

                Assert.Equal(token, SheshaSettings.Token);
                Assert.Equal("Zulu", phone.Me(token).GetProperty("Lastname").GetString());
            }
        }

        [Fact]
        public void Login_waits_for_both_fields_trims_the_name_and_needs_the_internet()
        {
            using (var phone = new ProfilePhone(LoginType.UsernamePassword))
            {
                Assert.Contains("(Login) disabled", phone.Do("type Username anna.botha@testdomain.example"));
                Assert.Contains("Please connect to the internet in order to log in", phone.Do("type Password Anna#2024", "offline", "tap Login"));

                phone.Do("online", "type Username   anna.botha@testdomain.example  ", "tap Login");

                Assert.True(phone.OnHomeGrid());
            }
        }

        [Fact]
        public void Mandatory_details_are_checked_in_turn_and_an_email_only_when_given()
        {
            using (var phone = new ProfilePhone())
            {
                var options = ModuleLoader.Container.Resolve<IUserModuleConfiguration>().UserProfilePageOptions;
                options.IsLoginDetailsMandatory = true;
                options.IsTownMandatory = true;

                Assert.Contains("Valid first name is required", phone.Do("tap Submit"));
                Assert.Contains("Valid last name is required", phone.Do("type \"First name\" Thabo", "tap Submit"));
                Assert.Contains("Please provide valid phone number", phone.Do("type \"Last name\" Mbeki", "type \"Mobile number\" 08x", "tap Submit"));
                Assert.Contains("Please select a town", phone.Do("type \"Mobile number\" 0825551234", "tap Submit"));
                Assert.Contains("Email is not valid", phone.Do("type Email thabo@", "tap Submit"));
            }
        }

        [Fact]
        public void An_email_the_backend_does_not_know_gets_no_code_and_the_user_goes_home_unregistered()
        {
            using (var phone = new ProfilePhone(LoginType.Otp, OtpWith.Email))
            {
                Assert.Contains("Please enter email", phone.Do("tap Send"));

                phone.Do("type Email nobody@nowhere.example", "tap Send");
                Assert.True(phone.Shows("e-mail address was not recognised"));

                Assert.True(phone.OnHomeGrid());
                Assert.True(SheshaSettings.RegistrationSkipped);
                Assert.False(SheshaSettings.UserAuthenticated);
            }
        }
    }
}
