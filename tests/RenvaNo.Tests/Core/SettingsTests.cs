using System;
using System.IO;
using MelriTix.Core.Controls;
using MelriTix.Core.Models;
using MelriTix.Core.Models.Proxies;
using MelriTix.Core.Services;
using MelriTix.Core.Settings;
using MelriTix.Modules.UserProfile.Helpers;
using Newtonsoft.Json;
using StandIn;
using Xamarin.Forms.Maps;
using Xunit;
using UserProfileModel = MelriTix.Core.Models.UserProfile;

namespace RenvaNo.Tests.Core
{
    /// <summary>
    /// The settings kept through Preferences in the phone's data folder, under both their names,
    /// and what the app makes of what it reads back.
    /// </summary>
    [Collection("Preferences")]
    public class SettingsTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "renvano-settings-" + Guid.NewGuid().ToString("N"));

        public SettingsTests()
        {
            PhoneStorage.DataFolder = _folder;
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void The_token_a_service_stores_is_the_one_both_settings_names_read()
        {
            new BaseDataService { AccessToken = "token-7", BackendUrl = "http://backend.example" };

            Assert.Equal("token-7", SheshaSettings.Token);
            Assert.Equal("token-7", LorverelSettings.Token);
            Assert.Equal("http://backend.example", SheshaSettings.BackendUrl);
            Assert.Contains("token-7", File.ReadAllText(Path.Combine(_folder, "preferences.json")));
        }

        [Fact]
        public void The_user_info_comes_back_whole_with_its_fields_copied_out()
        {
            var employee = new Employee { UserId = 42, Firstname = "Ann", Lastname = "Lee" };
            employee.Roles.Add(new OrganisationRole { RoleName = "Delegate", RoleId = 3 });

            LorverelSettings.SetUserInfo(employee);

            Assert.Equal("Lee", SheshaSettings.GetUserInfo().Lastname);
            Assert.Equal(42, SheshaSettings.UserId);
            Assert.Equal("Ann Lee", SheshaSettings.DisplayName);
            Assert.Equal("Delegate", SheshaSettings.UserRole);
            Assert.Equal(3, SheshaSettings.UserRoleId);
        }

        [Fact]
        public void A_stored_profile_keeps_its_own_alias_when_another_profile_is_made()
        {
            Settings.SetUserProfile(JsonConvert.DeserializeObject<UserProfileModel>("{\"Firstname\":\"Thabo\",\"Alias\":\"Tee\"}"));
            new UserProfileModel();

            Assert.Contains("\"Alias\":\"Tee\"", JsonConvert.SerializeObject(Settings.UserProfile));
        }

        [Fact]
        public void A_stored_location_is_at_no_distance_from_itself()
        {
            LorverelSettings.UserLocation = new Position(-46.21, 168.35);

            Assert.Equal(0, PelrivikCustomMap.DistanceBetweenPositions(LorverelSettings.UserLocation, new Position(-46.21, 168.35), 'K'));
        }

        [Fact]
        public void A_cleared_date_reads_back_as_null_and_a_set_one_as_itself()
        {
            var date = new DateTime(2024, 5, 6, 7, 8, 9, DateTimeKind.Local);

            LorverelSettings.AppInstallationDate = date;
            Assert.Equal(date, LorverelSettings.AppInstallationDate);

            LorverelSettings.AppInstallationDate = null;
            Assert.Null(LorverelSettings.AppInstallationDate);
        }
    }
}
