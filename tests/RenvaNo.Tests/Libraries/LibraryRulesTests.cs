using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Akavache;
using MelriTix.Core.Models;
using MelriTix.Core.Options;
using MelriTix.Core.Repositories;
using MelriTix.Modules.Libraries.Helpers;
using MelriTix.Modules.Libraries.Models;
using MelriTix.Modules.Libraries.Options;
using MelriTix.Modules.Libraries.Services;
using MelriTix.Modules.Libraries.ViewModels;
using Prism.Navigation;
using NavigationParameters = Prism.Navigation.NavigationParameters;
using Unity;
using Xunit;

namespace RenvaNo.Tests.Libraries
{
    /// <summary>
    /// The rules the library jobs rest on: the page each content opens, which contents a folder
    /// holds, the folders of the library items, and the likes and comments of a gallery image.
    /// </summary>
    [Collection("Preferences")]
    public class LibraryRulesTests
    {
        /// <summary>The service as the view models call it, over lists held here.</summary>
        private class Library : ILibraryService
        {
            public List<LibraryItem> Items = new List<LibraryItem>();
            public List<Comment> Comments = new List<Comment>();
            public List<Comment> Saved = new List<Comment>();
            public List<Comment> Updated = new List<Comment>();

            public IObservable<IEnumerable<LibraryItem>> GetAllLibraries() => Observable.Return<IEnumerable<LibraryItem>>(Items);
            public IObservable<List<Comment>> GetCommentsAsync(string id) => Observable.Return(Comments.Where(c => c.OwnerId == id).ToList());
            public IObservable<IEnumerable<UserModel>> GetUsers() => Observable.Return(Enumerable.Empty<UserModel>());
            public Task<Comment> SaveCommentAsync(Comment comment) { Saved.Add(comment); return Task.FromResult(comment); }
            public Task<Comment> UpdateCommentAsync(Comment comment) { Updated.Add(comment); return Task.FromResult(comment); }
            public Task SyncRootFolders() => throw new NotSupportedException();
            public Task<IEnumerable<LibraryContent>> GetAllLibraryContentAsync(string folderId = null) => throw new NotSupportedException();
            public Task<List<LibraryContent>> SearchAsync(string term, string folderId = null) => throw new NotSupportedException();
            public Task<List<LibraryItem>> SearchLibraryItemAsync(string term) => throw new NotSupportedException();
            public Task<LibraryContent> AddLibraryContentAsync(LibraryContent libraryContent) => throw new NotSupportedException();
            public Task<List<PostItem>> GetRemotePostsAsync(string libraryId) => throw new NotSupportedException();
            public Task<List<CommentItem>> GetRemoteCommentsAsync(string postId) => throw new NotSupportedException();
            public Task<CommentItem> PostRemoteCommentAsync(CommentItem comment) => throw new NotSupportedException();
            public Task<LikeItem> PostRemoteCommentAsync(LikeItem likeItem) => throw new NotSupportedException();
            public void PostLibraryDownloadAudit(LibraryDownloadAudit libraryDownloadAudit) => throw new NotSupportedException();
        }

        private class Navigation : INavigationService
        {
            public List<(string Name, INavigationParameters Parameters)> Calls = new List<(string, INavigationParameters)>();
            public Task NavigateAsync(string name) => NavigateAsync(name, null);
            public Task NavigateAsync(string name, INavigationParameters parameters) { Calls.Add((name, parameters)); return Task.CompletedTask; }
            public Task NavigateAsync(Uri uri) => NavigateAsync(uri.OriginalString, null);
            public Task GoBackAsync() => Task.CompletedTask;
            public Task GoBackAsync(INavigationParameters parameters) => Task.CompletedTask;
        }

        private readonly Library _library = new Library();
        private readonly Navigation _navigation = new Navigation();
        private readonly IUnityContainer _container = new UnityContainer();

        public LibraryRulesTests()
        {
            StandIn.PhoneScreen.IsOnline = true;
            _container.RegisterInstance<ILibraryService>(_library);
            _container.RegisterInstance<ILibraryModuleConfiguration>(new LibraryModuleConfiguration
            {
                LibraryFolderPage = new ListPageOptions { Title = "Folders", PlaceHolderText = "Sorry there are no libraries available" }
            });
        }

        [Theory]
        [InlineData(1, null, null, "FolderListPage?id=F%201&title=Sales%20%26%20pricing")]
        [InlineData(1, "SubMenuPage", null, "SubMenuPage?id=F%201&title=Sales%20%26%20pricing")]
        [InlineData(1, "PostListPage", null, "PostListPage?id=F%201&LibraryTitle=Sales%20%26%20pricing")]
        [InlineData(2, null, 1, "PdfViewPage?id=F%201")]
        [InlineData(2, null, 2, "WebViewPage?url=https%3A%2F%2Fsales.example%2F%3Fa%3D1&title=Sales%20%26%20pricing")]
        [InlineData(2, null, 3, "VideoPage?url=https%3A%2F%2Fsales.example%2F%3Fa%3D1&title=Sales%20%26%20pricing")]
        [InlineData(2, null, 4, "PlaceholderPage?title=Sales%20%26%20pricing")]
        public void A_content_opens_the_page_its_type_calls_for_with_the_parameters_that_page_reads(int type, string renderer, int? contentType, string route)
        {
            var content = new LibraryContent
            {
                Id = "F 1", Name = "Sales & pricing", Type = type, DefaultMobileRenderer = renderer,
                LibraryContentType = contentType, ContentUrl = "https://sales.example/?a=1"
            };

            Assert.Equal(route, content.GetPageUrl());
        }

        [Fact]
        public async Task A_folder_holds_the_contents_filed_under_its_id_and_the_root_those_under_none()
        {
            await BlobCacheProvider.LorverelBlobCache.InsertObject("LibraryContents", new List<LibraryContent>
            {
                new LibraryContent { Id = "a", Name = "Documents" },
                new LibraryContent { Id = "b", Name = "Gallery", FolderId = Guid.Empty.ToString() },
                new LibraryContent { Id = "c", Name = "Programme", FolderId = "a" },
                new LibraryContent { Id = "d", Name = "Price list", FolderId = "a" }
            });
            var service = new LibraryService();

            Assert.Equal(new[] { "a", "b" }, (await service.GetAllLibraryContentAsync()).Select(c => c.Id));
            Assert.Equal(new[] { "c", "d" }, (await service.GetAllLibraryContentAsync("a")).Select(c => c.Id));
            Assert.Equal(new[] { "d" }, (await service.SearchAsync("PRICE", "a")).Select(c => c.Id));
        }

        [Fact]
        public void Library_items_are_grouped_into_folders_with_counts_and_a_folder_lists_its_own_items_by_category()
        {
            _library.Items.AddRange(new[]
            {
                new LibraryItem { Name = "Price list", Folder = "Sales", LibraryCategoryName = "Pricing" },
                new LibraryItem { Name = "Catalogue", Folder = "Sales", LibraryCategoryName = "Online" },
                new LibraryItem { Name = "Objections", Folder = "Training", LibraryCategoryName = "Videos" },
                new LibraryItem { Name = "Discounts", Folder = "Sales", LibraryCategoryName = "Pricing" }
            });
            var folders = new LibraryFoldersPageViewModel(_container, _container.Resolve<ILibraryModuleConfiguration>(), _navigation);
            var list = new LibraryListPageViewModel(_navigation, _container);

            folders.OnNavigatingTo(new NavigationParameters());
            folders.SelectedFolderItemCommand.Execute(folders.Folders[0]);
            list.OnNavigatingTo(_navigation.Calls.Single().Parameters);
            folders.SearchedResults("TRAIN");

            Assert.Equal(new[] { "Training (1)" }, folders.Folders.Select(f => $"{f.Name} {f.ItemCount}"));
            Assert.Equal("LibraryListPage", _navigation.Calls.Single().Name);
            Assert.Equal("Sales", list.Title);
            Assert.Equal(new[] { "Online: Catalogue", "Pricing: Discounts, Price list" },
                list.Libraries.Select(g => $"{g.Key}: {string.Join(", ", g.Select(i => i.Name))}"));
            folders.LoadAllFolders();
            Assert.Equal(new[] { "Sales (3)", "Training (1)" }, folders.Folders.Select(f => $"{f.Name} {f.ItemCount}"));
        }

        [Fact]
        public void A_social_post_shows_the_date_it_was_posted()
        {
            var posted = new DateTime(2026, 3, 4, 9, 30, 0);
            var detail = new SocialDetailPageViewModel(_navigation);

            detail.OnNavigatingTo(new NavigationParameters { { "datePosted", (DateTime?)posted } });

            Assert.Equal(posted, detail.DatePublished);
        }

        private GalleryImageDetailedPageViewModel OpenImage()
        {
            var image = new GalleryImageDetailedPageViewModel(_navigation, _container);
            image.OnNavigatingTo(new NavigationParameters
            {
                { "libraryContent", new LibraryContent { Id = "img", Name = "Opening night", IsCreatedFromBackend = true } }
            });
            return image;
        }

        [Fact]
        public void Comments_count_only_those_with_text_and_the_preview_shows_two_of_them()
        {
            Xamarin.Essentials.Preferences.Set("Id", 7L);
            _library.Comments.AddRange(new[]
            {
                new Comment { OwnerId = "img", Text = "Great night", PostedByUserId = 2 },
                new Comment { OwnerId = "img", Text = "Who took this?", PostedByUserId = 3 },
                new Comment { OwnerId = "img", Rating = 1, PostedByUserId = 3 },
                new Comment { OwnerId = "img", Text = "Me", PostedByUserId = 7 },
                new Comment { OwnerId = "other", Text = "Elsewhere", PostedByUserId = 2 }
            });

            var image = OpenImage();

            Assert.Equal(3, image.CommentCount);
            Assert.Equal(new[] { "Great night", "Who took this?" }, image.Comments.Select(c => c.Text));
            Assert.True(image.ShowAllCommentsText);
            Assert.Equal(1, image.LikeCount);
            Assert.False(image.LikedImage);
        }

        [Fact]
        public void Like_saves_a_rating_of_one_and_a_second_tap_sets_that_same_comment_to_zero()
        {
            Xamarin.Essentials.Preferences.Set("Id", 7L);
            _library.Comments.Add(new Comment { OwnerId = "img", Rating = 1, PostedByUserId = 3 });
            var image = OpenImage();

            image.LikeCommand.Execute(null);
            Assert.Equal((2, true), (image.LikeCount, image.LikedImage));
            var like = _library.Saved.Single();
            Assert.Equal((1, 7L, "img", (string)null), (like.Rating, like.PostedByUserId.Value, like.OwnerId, like.Text));

            image.LikeCommand.Execute(null);
            Assert.Equal((1, false), (image.LikeCount, image.LikedImage));
            Assert.Same(like, _library.Updated.Single());
            Assert.Equal(0, like.Rating);
        }
    }
}
