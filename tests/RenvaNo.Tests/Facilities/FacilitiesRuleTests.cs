using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MelriTix.Core.Models;
using MelriTix.Core.Settings;
using MelriTix.Modules.Facilities.Models;
using MelriTix.Modules.Facilities.Options;
using MelriTix.Modules.Facilities.Services;
using MelriTix.Modules.Facilities.ViewModels;
using StandIn;
using Xunit;

namespace RenvaNo.Tests.Facilities
{
    /// <summary>
    /// The rules the facilities jobs rest on: which fields a search looks at, the type filter and
    /// the one-rating-per-user check.
    /// </summary>
    [Collection("Preferences")]
    public class FacilitiesRuleTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "renvano-facilities-" + Guid.NewGuid().ToString("N"));

        private static readonly List<Station> Stations = new List<Station>
        {
            new Station { Name = "Venue clinic", Address = "Building 3", ContactPerson = "Sister Mokoena", ContactNumber = "0124440100", FacilityType = 1 },
            new Station { Name = "Parking P3", Address = "Gate 3", ContactPerson = "Security desk", FacilityType = 2 },
            new Station { Name = "Food court", Address = "Main Hall", ContactPerson = "Thandi", FacilityType = 3 }
        };

        public FacilitiesRuleTests()
        {
            PhoneStorage.DataFolder = _folder;
            PhoneScreen.Clear();
        }

        public void Dispose()
        {
            PhoneStorage.DataFolder = null;
            try { Directory.Delete(_folder, true); } catch (IOException) { }
        }

        [Theory]
        [InlineData("CLINIC", "Venue clinic")]
        [InlineData("main hall", "Food court")]
        [InlineData("mokoena", "Venue clinic")]
        [InlineData("0124440100", null)]
        public void A_search_matches_name_address_or_contact_person_ignoring_case(string query, string found)
        {
            var result = new StationsService().QueryList(Stations, query);

            Assert.Equal(found == null ? new string[0] : new[] { found }, result.Select(s => s.Name));
        }

        [Fact]
        public void The_type_filter_keeps_the_named_type_all_facilities_restores_and_cancel_changes_nothing()
        {
            var viewModel = new FacilitiesListPageViewModel(new StationModuleConfiguration(), new StationsService(), null)
            {
                AllItems = Stations,
                FacilityTypes = new Dictionary<int, string> { [1] = "Medical", [2] = "Parking", [3] = "Restaurant" }
            };

            viewModel.FilterFacilitiesCommand.Execute("Parking");
            Assert.Equal(new[] { "Parking P3" }, viewModel.ListItems.Select(s => s.Name));

            viewModel.FilterFacilitiesCommand.Execute("Cancel");
            Assert.Equal(new[] { "Parking P3" }, viewModel.ListItems.Select(s => s.Name));

            viewModel.FilterFacilitiesCommand.Execute("All Facilities");
            Assert.Equal(3, viewModel.ListItems.Count);
        }

        [Fact]
        public void Only_a_rating_by_the_signed_in_user_counts_as_rated_and_then_rating_again_is_refused()
        {
            // The user's id (UserId) differs from the employee record's Id: comments carry the user id.
            SheshaSettings.SetUserInfo(new Employee { Id = 90, UserId = 7 });
            var viewModel = new FacilityDetailsPageViewModel(null, null, new StationsService(), new StationModuleConfiguration());

            viewModel.RefreshComments(new List<Comment>
            {
                new Comment { PostedByUserId = 8, Rating = 5 },
                new Comment { PostedByUserId = 90, Rating = 5 },
                new Comment { PostedByUserId = 7, Rating = 0, Text = "No stars" }
            });
            Assert.False(viewModel.Rated);

            viewModel.RefreshComments(new List<Comment> { new Comment { PostedByUserId = 7, Rating = 2 } });
            Assert.True(viewModel.Rated);

            viewModel.RateCommand.Execute(null);
            Assert.Contains("alert: You have already rated the facility", PhoneScreen.Lines);
        }
    }
}
