using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using MelriTix.Core.Data;
using MelriTix.Core.Extensions;
using MelriTix.Core.Options;
using MvvmHelpers;
using Prism.Commands;
using Prism.Navigation;

namespace MelriTix.Core.ViewModels
{
    /// <summary>
    /// Searchable list page. A subclass that is also an IDataService of its items gets its list
    /// loaded on arrival and searched through QueryList; others fill ListItems themselves and
    /// override HandleSearch. Tapping an item opens the options' DrillDownPage with the item as
    /// "item".
    /// </summary>
    public class ListItemPickerViewModel<T> : PrismBaseViewModel where T : class
    {
        #region Fields
        private readonly IListPageBaseOptions _pageOptions;
        private ObservableRangeCollection<T> _listItems;
        private IEnumerable<T> _allItems;
        private string _searchQueryText;
        private string _placeHolderText;
        private bool _isLoading;
        private bool _isRefreshing;
        private DelegateCommand<T> _itemTappedCommand;
        private DelegateCommand _refreshCommand;
        #endregion

        public ListItemPickerViewModel(IListPageBaseOptions options, INavigationService navigationService) : base(navigationService)
        {
            _pageOptions = options;
            Title = options.Title;
            PlaceHolderText = options.PlaceHolderText;
            ListItems = new ObservableRangeCollection<T>();
            ItemTappedCommand = new DelegateCommand<T>(OnItemTappedCommand);
            RefreshCommand = new DelegateCommand(OnRefreshCommand);
        }

        #region Properties
        /// <summary>
        /// The items shown: the full list, or what the search or a filter left of it.
        /// </summary>
        public ObservableRangeCollection<T> ListItems
        {
            get => _listItems;
            set => SetProperty(ref _listItems, value);
        }

        /// <summary>
        /// The full list as last loaded; searches run against it.
        /// </summary>
        public IEnumerable<T> AllItems
        {
            get => _allItems;
            set => SetProperty(ref _allItems, value);
        }

        /// <summary>
        /// Each new text runs HandleSearch.
        /// </summary>
        public string SearchQueryText
        {
            get => _searchQueryText;
            set
            {
                if (SetProperty(ref _searchQueryText, value))
                {
                    HandleSearch(value);
                }
            }
        }

        public string PlaceHolderText
        {
            get => _placeHolderText;
            set => SetProperty(ref _placeHolderText, value);
        }

        public bool IsLoading
        {
            get => _isLoading;
            set => SetProperty(ref _isLoading, value);
        }

        public bool AllowPullToRefresh => _pageOptions.AllowPullToRefresh;

        public bool IsRefreshing
        {
            get => _isRefreshing;
            set => SetProperty(ref _isRefreshing, value);
        }

        public DelegateCommand<T> ItemTappedCommand
        {
            get => _itemTappedCommand;
            set => SetProperty(ref _itemTappedCommand, value);
        }

        /// <summary>
        /// Pull to refresh: runs Init again.
        /// </summary>
        public DelegateCommand RefreshCommand
        {
            get => _refreshCommand;
            set => SetProperty(ref _refreshCommand, value);
        }
        #endregion

        #region Methods
        public override async void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);
            await LoadFullList();
        }

        /// <summary>
        /// Loads the full list; pull to refresh calls it.
        /// </summary>
        public virtual Task Init()
        {
            return LoadFullList();
        }

        /// <summary>
        /// Shows the given items in place of the current ones; AllItems stays as it is.
        /// </summary>
        public void UpdateList(IEnumerable<T> items)
        {
            ListItems = new ObservableRangeCollection<T>(items);
        }

        /// <summary>
        /// Shows the items of the full list that match the text, or the whole list when the text
        /// is empty.
        /// </summary>
        public virtual void HandleSearch(string query)
        {
            var dataService = this as IDataService<T>;
            if (dataService == null || AllItems == null)
                return;

            UpdateList(string.IsNullOrEmpty(query) ? AllItems : dataService.QueryList(AllItems, query));
        }

        /// <summary>
        /// Opens the options' DrillDownPage with the tapped item as "item"; without a drill-down
        /// page a tap does nothing.
        /// </summary>
        public virtual async void OnItemTappedCommand(T item)
        {
            if (string.IsNullOrEmpty(_pageOptions.DrillDownPage))
                return;

            try
            {
                var parameters = new NavigationParameters();
                parameters.Add("item", item);
                await _navigationService.NavigateAsync(_pageOptions.DrillDownPage, parameters);
            }
            catch (Exception ex)
            {
                ex.Print();
            }
        }

        /// <summary>
        /// Subscribes to the data service's full list: each list it gives (the cached one, then
        /// the fetched one) becomes AllItems and is shown.
        /// </summary>
        private async Task LoadFullList()
        {
            var dataService = this as IDataService<T>;
            if (dataService == null)
                return;

            try
            {
                IsLoading = true;
                await dataService.GetFullList()
                    .Do(items =>
                    {
                        AllItems = items;
                        UpdateList(items);
                    })
                    .DefaultIfEmpty();
            }
            catch (Exception ex)
            {
                ex.Print();
            }
            finally
            {
                IsLoading = false;
            }
        }

        private async void OnRefreshCommand()
        {
            IsRefreshing = true;
            await Init();
            IsRefreshing = false;
        }
        #endregion
    }
}
