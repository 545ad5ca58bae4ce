/*
 * Shows a library's posts, loading them through the Akavache local cache under a key made from the
 * library id and fetching them from the library service when a reload is needed. OnNavigatingTo
 * takes the id and title from the navigation parameters and always forces a fetch. Pull-to-refresh
 * reuses the id stored in LibaryId. Selecting a post stores its library id on the instance and in
 * a static property, then opens PostDetailPage with the post. The placeholder stays up until a
 * result with at least one post arrives.
 */
using System;
using Acr.UserDialogs;
using Akavache;
using FormsToolkit;
using MelriTix.Modules.Libraries.Models;
using MelriTix.Modules.Libraries.Services;
using MvvmHelpers;
using Prism.Commands;
using Prism.Navigation;
using MelriTix.Core.ViewModels;
using Unity;
using Xamarin.Forms;

namespace MelriTix.Modules.Libraries.ViewModels
{
    public class PostListPageViewModel : PrismBaseViewModel, INavigationAware, INavigatedAware, INavigatingAware
    {

        #region Fields

        #endregion
        
        #region Properties

        /// <summary>
        /// Starts true in the constructor, and only GetPosts clears it, when a result holds one or
        /// more posts. Nothing here sets it back to true, so a later empty result leaves the
        /// placeholder hidden.
        /// </summary>
        private bool _showPlaceholder;
        public bool ShowPlaceholder
        {
            get => _showPlaceholder;
            set
            {
                if (_showPlaceholder == value) return;
                _showPlaceholder = value;
                OnPropertyChanged(nameof(ShowPlaceholder));
            }
        }

        private ILibraryService _libraryService;
        /// <summary>
        /// Holds the ILibraryService that the constructor resolves from the container. GetPosts
        /// calls it for remote posts.
        /// </summary>
        public ILibraryService _dataService 
        { 
            get => _libraryService; 
            set
            {
                if (Equals(_libraryService, value)) return;
                _libraryService = value; 
                OnPropertyChanged(nameof(_dataService));
            }
        }

        private IUnityContainer _container;
        public IUnityContainer _unityContainer
        {
            get => _container;
            set
            {
                if (Equals(_container, value)) return;
                _container = value;
                OnPropertyChanged(nameof(_unityContainer));
            }
        }

        #endregion
        
        #region Constructors

        /// <summary>
        /// Stays null until OnNavigatingTo or a post selection sets it. While it is null, OnRefresh
        /// does nothing.
        /// </summary>
        public string LibaryId = null;
        /// <summary>
        /// The container must be assigned before the service is resolved through it. PostItems must
        /// exist before GetPosts can call ReplaceRange on it.
        /// </summary>
        public PostListPageViewModel(INavigationService navigationService, IUnityContainer unityContainer) : base(navigationService)
        {
            _unityContainer = unityContainer;
            _dataService = _unityContainer.Resolve<ILibraryService>();
            PostItems = new ObservableRangeCollection<PostItem>();
            SelectedItemCommand = new DelegateCommand<PostItem>(OnSelectedItemCommand);
            RefreshCommand = new DelegateCommand(OnRefresh);
            ShowPlaceholder = true;
        }

        #endregion
        
        #region Lifecycle

        private bool _refreshing;
        public bool Refreshing
        {
            get => _refreshing;
            set
            {
                if (_refreshing == value) return;
                _refreshing = value;
                OnPropertyChanged(nameof(Refreshing));
            }
        }

        private string _libraryTitle;
        public string LibraryTitle
        {
            get => _libraryTitle;
            set
            {
                if (string.Equals(_libraryTitle, value, StringComparison.Ordinal)) return;
                _libraryTitle = value;
                OnPropertyChanged(nameof(LibraryTitle));
            }
        }

        private DelegateCommand<PostItem> _selectedItemCommand;
        public DelegateCommand<PostItem> SelectedItemCommand
        {
            get => _selectedItemCommand;
            set
            {
                if (Equals(_selectedItemCommand, value)) return;
                _selectedItemCommand = value;
                OnPropertyChanged(nameof(SelectedItemCommand));
            }
        }

        private DelegateCommand _refreshCommand;
        public DelegateCommand RefreshCommand
        {
            get => _refreshCommand;
            set
            {
                if (Equals(_refreshCommand, value)) return;
                _refreshCommand = value;
                OnPropertyChanged(nameof(RefreshCommand));
            }
        }
        
        private ObservableRangeCollection<PostItem> _postItems;
        public ObservableRangeCollection<PostItem> PostItems
        {
            get { return _postItems;}
            set
            {
                if (Equals(_postItems, value)) return;
                SetProperty(ref _postItems, value);
            }
        }
        /// <summary>
        /// Refreshes are always forced, so they skip the 30-minute freshness check in GetPosts.
        /// With no id yet, Refreshing is never set to true.
        /// </summary>
        private void OnRefresh()
        {
            if(LibaryId != null){
                Refreshing = true;
                GetPosts(LibaryId, true);
            }
        }
        /// <summary>
        /// Static, so every instance shares one value: the library id of whichever post was
        /// selected most recently.
        /// </summary>
        public static string libraryId { get; set; }
  
        /// <summary>
        /// Records the post's library id before navigating, so a later refresh on this page has an
        /// id to use.
        /// </summary>
        private async void OnSelectedItemCommand(PostItem item)
        {
            LibaryId = item.LibraryId;
            NavigationParameters navParams = new NavigationParameters();
            navParams.Add("Post", item);
            libraryId = item.LibraryId;
            await _navigationService.NavigateAsync("PostDetailPage", navParams);
        }
        /// <summary>
        /// When offline, it shows a toast, ends the refresh and returns without reading the cache.
        /// Otherwise GetAndFetchLatest emits the cached posts first, then fetched posts when the
        /// predicate allows. So the subscriber can run twice, and each run replaces the whole list
        /// and ends the refresh.
        /// </summary>
        public void GetPosts(string id, bool force = false)
        {
            var cache = BlobCache.LocalMachine;
            if (!IsConnected){
                UserDialogs.Instance.Toast("No internet");
                Refreshing = false;
                return;
            }

            // The key is per library: id "42" gives "Posts_42".
            cache.GetAndFetchLatest("Posts_" + id,
                () => _dataService.GetRemotePostsAsync(id),
                offset => {
                    // Example: posts cached at 10:00. A non-forced call at 10:20 sees 20 minutes
                    // and does not refetch; one at 10:31 sees 31 minutes and fetches again.
                    var elapsed = DateTimeOffset.Now - offset;
                    return force || elapsed > new TimeSpan(0, 30, 0);
                }).Subscribe(posts =>
                {
                    // ReplaceRange swaps the whole contents in one change, rather than adding
                    // items one at a time.
                    PostItems.ReplaceRange(posts);
                    if (PostItems.Count > 0)
                    {
                        ShowPlaceholder = false;
                    }
                    Refreshing = false;
                });
        }
        
        /// <summary>
        /// On forward navigation the id comes straight from the parameters into GetPosts, so the
        /// fetch does not depend on LibaryId, which is set afterwards.
        /// </summary>
        public override async void OnNavigatingTo(INavigationParameters parameters)
		{
			base.OnNavigatingTo(parameters);
            // Coming back from a page opened here keeps what is shown.
            if (parameters.GetNavigationMode() == NavigationMode.Back) return;

			var id = (string)parameters["id"];
			LibraryTitle = (string)parameters["LibraryTitle"];
            GetPosts(id, true);
            LibaryId = id;
		}
        public void OnNavigatedFrom(INavigationParameters parameters)
		{
		    
		}

		public void OnNavigatedTo(INavigationParameters parameters)
		{
		    
		}
        #endregion
    }
}
