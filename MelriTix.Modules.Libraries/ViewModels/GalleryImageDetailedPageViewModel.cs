/*
 * View model for a gallery image detail page: it shows the image's title, publish date, poster,
 * like count and a preview of text comments, and lets the user like or unlike, share, add comments
 * and open the full comment list. On a new navigation it reads the LibraryContent parameter and
 * subscribes to the library service's user and comment observables to fill poster and comment
 * state. It also downloads the image to a local file for sharing. Likes are stored as Comment
 * records with blank Text and a Rating of 1 (liked) or 0 (unliked), so UnfilteredComments mixes
 * likes with text comments and every count filters on whether Text is blank.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Microsoft.AppCenter.Crashes;
using MoreLinq;
using MvvmHelpers;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using MelriTix.Core.Interfaces;
using MelriTix.Core.Models;
using MelriTix.Core.Services;
using MelriTix.Core.Settings;
using MelriTix.Core.ViewModels;
using MelriTix.Modules.Libraries.Models;
using MelriTix.Modules.Libraries.Services;
using Unity;
using Xamarin.Forms;

namespace MelriTix.Modules.Libraries.ViewModels
{
    /// <summary>
    /// Title, IsConnected and _navigationService are not declared in this class, so they come from
    /// PrismBaseViewModel; every setter below raises a change notification only when the value
    /// actually differs.
    /// </summary>
    public class GalleryImageDetailedPageViewModel : PrismBaseViewModel
    {
        #region properties

        private DelegateCommand _shareImageCommand;
        public DelegateCommand ShareImageCommand
        {
            get => _shareImageCommand;
            set
            {
                if (Equals(_shareImageCommand, value))
                    return;
                _shareImageCommand = value;
                OnPropertyChanged();
            }
        }

        private string _localFilePath;
        public string LocalFilePath
        {
            get => _localFilePath;
            set
            {
                if (string.Equals(_localFilePath, value, StringComparison.Ordinal))
                    return;
                _localFilePath = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The current user's own like record: set from the loaded comments or from the record
        /// saved after liking, and updated in place when unliking.
        /// </summary>
        private Comment _like;
        public Comment Like
        {
            get => _like;
            set
            {
                if (Equals(_like, value))
                    return;
                _like = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// True only when at least two text comments exist, which is also when the preview holds
        /// exactly two.
        /// </summary>
        private bool _showAllCommentsText;
        public bool ShowAllCommentsText
        {
            get => _showAllCommentsText;
            set
            {
                if (_showAllCommentsText == value)
                    return;
                _showAllCommentsText = value;
                OnPropertyChanged();
            }
        }

        private string _postedByName;
        public string PostedByName
        {
            get => _postedByName;
            set
            {
                if (string.Equals(_postedByName, value, StringComparison.Ordinal))
                    return;
                _postedByName = value;
                OnPropertyChanged();
            }
        }

        private DelegateCommand _addCommentCommand;
        public DelegateCommand AddCommentCommand
        {
            get => _addCommentCommand;
            set
            {
                if (Equals(_addCommentCommand, value))
                    return;
                _addCommentCommand = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Number of blank-text records with Rating 1; after a successful like or unlike it is
        /// adjusted by one locally instead of being reloaded.
        /// </summary>
        private int _likeCount;
        public int LikeCount
        {
            get => _likeCount;
            set
            {
                if (_likeCount == value)
                    return;
                _likeCount = value;
                OnPropertyChanged();
            }
        }

        private bool _likedImage;

        public bool LikedImage
        {
            get => _likedImage;
            set
            {
                if (_likedImage == value)
                    return;
                _likedImage = value;
                OnPropertyChanged();
            }
        }
        private DateTime _datePublished;

        public DateTime DatePublished
        {
            get => _datePublished;
            set
            {
                if (DateTime.Equals(_datePublished, value))
                    return;
                _datePublished = value;
                OnPropertyChanged();
            }
        }
        private DelegateCommand _likeCommand;
        public DelegateCommand LikeCommand
        {
            get => _likeCommand;
            set
            {
                if (Equals(_likeCommand, value))
                    return;
                _likeCommand = value;
                OnPropertyChanged();
            }
        }
        private DelegateCommand _viewCommentsCommand;

        public DelegateCommand ViewCommentsCommand
        {
            get => _viewCommentsCommand;
            set
            {
                if (Equals(_viewCommentsCommand, value))
                    return;
                _viewCommentsCommand = value;
                OnPropertyChanged();
            }
        }
        private Image _userImage;

        public Image UserImage
        {
            get => _userImage;
            set
            {
                if (Equals(_userImage, value))
                    return;
                _userImage = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Counts only comments whose Text is not blank, so likes are excluded.
        /// </summary>
        private int _commentCount;
        public int CommentCount
        {
            get => _commentCount;
            set
            {
                if (_commentCount == value)
                    return;
                _commentCount = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Preview list bound to the page: the first two text comments, or all of them when fewer
        /// than two exist.
        /// </summary>
        private ObservableRangeCollection<Comment> _comments;

        public ObservableRangeCollection<Comment> Comments
        {
            get => _comments;
            set
            {
                if (Equals(_comments, value))
                    return;
                _comments = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Every record for this content, likes included; it stays null until the comment
        /// observable delivers a non-empty sequence, and is rebuilt when returning with a new
        /// comment.
        /// </summary>
        private ObservableRangeCollection<Comment> _unfilteredComments;

        public ObservableRangeCollection<Comment> UnfilteredComments
        {
            get => _unfilteredComments;
            set
            {
                if (Equals(_unfilteredComments, value))
                    return;
                _unfilteredComments = value;
                OnPropertyChanged();
            }
        }
        private LibraryContent _libraryContent;

        public LibraryContent LibraryContent
        {
            get => _libraryContent;
            set
            {
                if (Equals(_libraryContent, value))
                    return;
                _libraryContent = value;
                OnPropertyChanged();
            }
        }
        private ILibraryService _libraryServiceValue;

        /// <summary>
        /// Private property over the service field; it is assigned once in the constructor and used
        /// for all user and comment calls.
        /// </summary>
        private ILibraryService _libraryService
        {
            get => _libraryServiceValue;
            set
            {
                if (Equals(_libraryServiceValue, value))
                    return;
                _libraryServiceValue = value;
                OnPropertyChanged();
            }
        }
        private IUnityContainer _unityContainerValue;

        public IUnityContainer _unityContainer
        {
            get => _unityContainerValue;
            set
            {
                if (Equals(_unityContainerValue, value))
                    return;
                _unityContainerValue = value;
                OnPropertyChanged();
            }
        }
        #endregion
        #region constructors
        /// <summary>
        /// ILibraryService is resolved from the container here, so it must be registered before
        /// this view model is built; the poster name and placeholder image show until the user
        /// lookup replaces them.
        /// </summary>
        public GalleryImageDetailedPageViewModel(INavigationService navigationService, IUnityContainer unityContainer) : base(navigationService)
        {
            ShareImageCommand = new DelegateCommand(OnShareImageCommand);
            ViewCommentsCommand = new DelegateCommand(OnViewCommentsCommand);
            AddCommentCommand = new DelegateCommand(OnAddCommentCommand);
            LikeCommand = new DelegateCommand(OnLikeCommand);
            _unityContainer = unityContainer;
            _libraryService = _unityContainer.Resolve<ILibraryService>();
            PostedByName = "Unknown";
            UserImage = new Image { Source = "iconprofileholder.png" };
        }
        #endregion
        #region commands
        private void OnShareImageCommand()
        {
            // LocalFilePath is null until the download started in OnNavigatingTo finishes, and
            // also stays null if that download threw.
            DependencyService.Get<IShare>().Show("Export", "", LocalFilePath);
        }
        private async void OnAddCommentCommand()
        {
            // The whole unfiltered list goes along with the owner id; the return branch of
            // OnNavigatingTo expects "comments" and "comment" keys back.
            var navparams = new NavigationParameters {{"ownerId", LibraryContent.Id}, {"comments", UnfilteredComments}};
            await _navigationService.NavigateAsync("GalleryCommentPage", navparams);
        }
        /// <summary>
        /// Toggles the like state: an existing like is updated to Rating 0, otherwise a new
        /// blank-text like is saved, and local state changes only when the service returns a
        /// non-null result.
        /// </summary>
        private async void OnLikeCommand()
        {
            if (IsConnected)
            {
                try
                {
                    UserDialogs.Instance.ShowLoading();
                    if (LikedImage)
                    {
                        // Unliking keeps the record and only sets its Rating to 0, so it stays in
                        // the data but no longer counts toward LikeCount.
                        var item = Like;
                        item.Rating = 0;
                        var resultUpdate = await _libraryService.UpdateCommentAsync(item);
                        // A null result means the update failed, and LikedImage and LikeCount stay
                        // unchanged.
                        if (resultUpdate != null)
                        {
                            UserDialogs.Instance.Toast("Successful Unliked Photo");
                            LikedImage = !LikedImage;
                            LikeCount -= 1;
                        }
                        else
                        {
                            UserDialogs.Instance.Toast("An error occured please try again later or check your internet connectivity");
                        }
                    }
                    else
                    {
                        // The like has no Text, which is what keeps it out of CommentCount and the
                        // preview and lets the load logic find it as the user's own like.
                        var newLike = new Comment
                        {
                            Rating = 1,
                            PostedByUserId = LorverelSettings.UserId,
                            OwnerId = LibraryContent.Id,
                            PostedDate = DateTime.Now
                        };
                        var result = await _libraryService.SaveCommentAsync(newLike);
                        if (result != null)
                        {
                            LikedImage = !LikedImage;
                            LikeCount += 1;
                            UserDialogs.Instance.Toast("Successful liked photo");
                            // Keeping the saved record lets a later unlike send it back to
                            // UpdateCommentAsync.
                            Like = result;
                        }
                    }
                    // The loading indicator is hidden on both branches, and the catch block hides
                    // it too, so it never stays visible after an exception.
                    UserDialogs.Instance.HideLoading();
                }
                catch (Exception e)
                {
                    UserDialogs.Instance.HideLoading();
                    UserDialogs.Instance.Alert("An error occured, please connect to the internet and try again");
                    Crashes.TrackError(e);
                }
            }
            else
            {
                UserDialogs.Instance.Alert("An error occured, please connect to the internet and try again");
            }
        }
        
        /// <summary>
        /// Only text comments are passed, built into a new collection so the like records never
        /// reach the list page.
        /// </summary>
        private async void OnViewCommentsCommand()
        {
            var navparams = new NavigationParameters
            {
                {
                    "comments",
                    new ObservableRangeCollection<Comment>(UnfilteredComments
                        .Where(r => !String.IsNullOrWhiteSpace(r.Text)))
                },
                {"title", Title}
            };
            await _navigationService.NavigateAsync("GallleryViewCommentsListPage", navparams);
        }
        #endregion
        #region overrides
        /// <summary>
        /// This is async void: the comment and user subscriptions may deliver after the awaited
        /// download, and HideLoading runs only after that await finishes.
        /// </summary>
        public override async void OnNavigatingTo(INavigationParameters parameters)
        {
            UserDialogs.Instance.ShowLoading("Loading info");
            var navigationMode = parameters.GetNavigationMode();
            // A new navigation loads everything from the passed content; any other mode only
            // merges in a comment handed back by the comment page.
            if (navigationMode == NavigationMode.New)
            {
                // The cast requires a "libraryContent" parameter holding a LibraryContent on every
                // new navigation.
                LibraryContent = (LibraryContent) parameters["libraryContent"];
                Title = LibraryContent.Name;
                DatePublished = LibraryContent.CreatedTimestamp;
                // Content created from the backend is credited to "Admin" with the placeholder
                // image, and no user lookup is made.
                if (LibraryContent.IsCreatedFromBackend)
                {
                    PostedByName = "Admin";
                    UserImage = new Image { Source = "iconprofileholder.png" };
                    
                }
                else
                {
                    var observableUserList = _libraryService.GetUsers();
                    // The creator is matched by CreatedByUserId; if the list is empty or has no
                    // match, "Unknown" and the placeholder image remain.
                    observableUserList.Subscribe(userList =>
                    {
                        if (userList.Any())
                        {
                            var userData = userList.Where(d => d.Id == LibraryContent.CreatedByUserId).FirstOrDefault();
                            if(userData!=null)
                            {
                                PostedByName = userData.FullName;
                                UserImage = new Image { Source = userData.ImageUrl }; 
                            }
                        }
                    });
                }
                // Reset before the comments arrive; if the observable yields null or an empty
                // sequence, nothing below runs and the count stays 0.
                LikeCount = 0;
                var observable = _libraryService.GetCommentsAsync(LibraryContent.Id);
                observable.Subscribe(comments => {
                    if (comments!=null && comments.Count()>0)
                    {
                        UnfilteredComments =
                            new ObservableRangeCollection<Comment>(comments); //because needed for like count
                        Comments = new ObservableRangeCollection<Comment>();
                        // Example: records A ("hi"), B (blank, Rating 1), C ("ok"), D ("yo") give
                        // CommentCount 3, a preview of A and C, ShowAllCommentsText true and
                        // LikeCount 1.
                        CommentCount = comments.Count(f => !String.IsNullOrWhiteSpace(f.Text));
                        if (CommentCount >= 2)
                        {
                            var twoComment = comments.Where(r => !string.IsNullOrWhiteSpace(r.Text)).Take(2).ToList();
                            Comments.ReplaceRange(twoComment);
                            ShowAllCommentsText = true;
                        }
                        else
                        {
                            Comments.ReplaceRange(comments.Where(e => !string.IsNullOrWhiteSpace(e.Text)));
                            ShowAllCommentsText = false;
                        }

                        // The user's own like is the first blank-text record they posted; it is
                        // kept in Like even when its Rating is 0, but LikedImage is then false.
                        var ownLike = UnfilteredComments.FirstOrDefault(r =>
                            r.PostedByUserId == LorverelSettings.UserId && String.IsNullOrWhiteSpace(r.Text));
                        LikeCount = UnfilteredComments.Count(
                            r => String.IsNullOrWhiteSpace(r.Text) && r.Rating == 1);
                        if (ownLike != null)
                        {
                            Like = ownLike;
                            LikedImage = ownLike.Rating == 1;
                        }
                        else
                        {
                            LikedImage = false;
                        }
                    }
                    
                });
                // Awaiting here keeps the loading indicator up until the image has been downloaded
                // or the download has failed.
                LocalFilePath = await GetLocalFile(LibraryContent.ImageUrl);
            }
            else
            {
                // Back navigations without a "comment" key leave every list and count as they
                // were.
                if (parameters.ContainsKey("comment"))
                {
                    UnfilteredComments = new ObservableRangeCollection<Comment>();
                    // The returned "comments" list plus the new comment replace the unfiltered
                    // list; LikeCount and LikedImage are not recomputed here because only text
                    // comments are expected to change.
                    UnfilteredComments.AddRange((ObservableRangeCollection<Comment>) parameters["comments"]);
                    UnfilteredComments.Add((Comment) parameters["comment"]);
                    CommentCount = UnfilteredComments.Count(r => !String.IsNullOrWhiteSpace(r.Text));
                    Comments = new ObservableRangeCollection<Comment>();
                    // The preview is rebuilt with the same two-comment rule used on first load.
                    if (CommentCount >= 2)
                    {
                        var twoComment = UnfilteredComments.Where(r => !string.IsNullOrWhiteSpace(r.Text)).Take(2)
                            .ToList();
                        Comments.ReplaceRange(twoComment);
                        ShowAllCommentsText = true;
                    }
                    else
                    {
                        Comments.ReplaceRange(UnfilteredComments.Where(r => !string.IsNullOrWhiteSpace(r.Text)));
                        ShowAllCommentsText = false;
                    }
                }
            }

            UserDialogs.Instance.HideLoading();
        }

        /// <summary>
        /// Returns a local path for remote images and the input unchanged for non-http paths or
        /// when offline; on any exception it reports the error and returns null.
        /// </summary>
        private async Task<string> GetLocalFile(string filePath)
        {
            try
            {
                if (filePath.Contains("http") && IsConnected)
                {
                    var fileService = DependencyService.Get<IFileManager>();
                    var localDownloadService = DependencyService.Get<IDownload>();
                    if (!filePath.Contains("access_token"))
                    {
                        filePath = filePath.TrimEnd('?') +
                                   $"?access_token={LorverelSettings.Token}";
                    }

                    // The download always targets the same file name, so each image downloaded
                    // through this method reuses that name.
                    filePath = await localDownloadService.DownloadFileAsync(filePath, "downloadimge.png");
                }

                return filePath;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                return null;
            }
        }
        #endregion
    }
}
