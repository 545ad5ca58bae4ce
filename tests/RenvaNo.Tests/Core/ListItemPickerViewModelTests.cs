using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using MelriTix.Core.Data;
using MelriTix.Core.Options;
using MelriTix.Core.ViewModels;
using Prism.Navigation;
using Xunit;

namespace RenvaNo.Tests.Core
{
    /// <summary>
    /// The list page base: the list loaded on arrival, the search over it and the drill-down.
    /// </summary>
    public class ListItemPickerViewModelTests
    {
        public class Town
        {
            public string Name { get; set; }
        }

        /// <summary>A list page over towns, with its own data service as the modules' pages have.</summary>
        private class TownsPageViewModel : ListItemPickerViewModel<Town>, IDataService<Town>
        {
            public TownsPageViewModel(IListPageBaseOptions options, INavigationService navigationService) : base(options, navigationService) { }

            public IObservable<IEnumerable<Town>> GetFullList() =>
                new[] { new Town { Name = "Arden" }, new Town { Name = "Bexley" }, new Town { Name = "Barton" } }.ToObservable().ToList();

            public IEnumerable<Town> QueryList(IEnumerable<Town> list, string query) => list.Where(t => t.Name.StartsWith(query));

            public IEnumerable<ItemPickerListGrouping<string, Town>> GroupListAsync(List<Town> items) => throw new NotSupportedException();
        }

        private class RecordingNavigationService : INavigationService
        {
            public string Name;
            public INavigationParameters Parameters;

            public Task NavigateAsync(string name) => NavigateAsync(name, null);
            public Task NavigateAsync(string name, INavigationParameters parameters)
            {
                Name = name;
                Parameters = parameters;
                return Task.CompletedTask;
            }
            public Task NavigateAsync(Uri uri) => NavigateAsync(uri.ToString(), null);
            public Task GoBackAsync() => Task.CompletedTask;
            public Task GoBackAsync(INavigationParameters parameters) => Task.CompletedTask;
        }

        private readonly RecordingNavigationService _navigation = new RecordingNavigationService();

        private TownsPageViewModel Arrive(string drillDownPage)
        {
            var viewModel = new TownsPageViewModel(new ListPageOptions { Title = "Towns", DrillDownPage = drillDownPage }, _navigation);
            viewModel.OnNavigatingTo(new NavigationParameters());
            return viewModel;
        }

        [Fact]
        public void The_search_text_narrows_the_full_list_and_clearing_it_shows_all_again()
        {
            var viewModel = Arrive("TownDetailsPage");
            Assert.Equal(3, viewModel.ListItems.Count);

            viewModel.SearchQueryText = "B";
            Assert.Equal(new[] { "Bexley", "Barton" }, viewModel.ListItems.Select(t => t.Name));

            viewModel.SearchQueryText = "Ba";
            Assert.Equal(new[] { "Barton" }, viewModel.ListItems.Select(t => t.Name));

            viewModel.SearchQueryText = "";
            Assert.Equal(3, viewModel.ListItems.Count);
            Assert.Equal("Towns", viewModel.Title);
        }

        [Fact]
        public void Tapping_an_item_opens_the_drill_down_page_with_the_item()
        {
            var viewModel = Arrive("TownDetailsPage");
            var tapped = viewModel.ListItems[1];

            viewModel.ItemTappedCommand.Execute(tapped);

            Assert.Equal("TownDetailsPage", _navigation.Name);
            Assert.Same(tapped, _navigation.Parameters["item"]);
        }
    }
}
