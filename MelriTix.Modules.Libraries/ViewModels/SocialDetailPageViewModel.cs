/*
 * Backs a detail page for one library content item, with a like toggle, a publish date and its
 * comments. OnNavigatingTo takes the content and an optional posted date from the navigation
 * parameters. It then builds a fixed list of four comments in code. The full list goes to
 * UnfilteredComments and into the count, and the first two go to Comments as a preview. The
 * view-comments command hands the full list to the comment view page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Akavache;
using FormsToolkit;
using MelriTix.Modules.Libraries.Models;
using MvvmHelpers;
using Prism.Commands;
using Prism.Navigation;
using MelriTix.Core.Models;
using MelriTix.Core.ViewModels;
using Xamarin.Forms;

namespace MelriTix.Modules.Libraries.ViewModels
{
    public class SocialDetailPageViewModel : PrismBaseViewModel
    {
        #region Properties

        private DelegateCommand _addCommentCommand;

        public DelegateCommand AddCommentCommand
        {
            get => _addCommentCommand;
            set
            {
                if (Equals(_addCommentCommand, value)) return;
                _addCommentCommand = value;
                OnPropertyChanged(nameof(AddCommentCommand));
            }
        }

        /// <summary>
        /// Starts false and is changed only by OnLikeCommand. It is not sent or stored anywhere
        /// here.
        /// </summary>
        private bool _likedImage;

        public bool LikedImage
        {
            get => _likedImage;
            set
            {
                if (_likedImage == value) return;
                _likedImage = value;
                OnPropertyChanged(nameof(LikedImage));
            }
        }

        private DateTime _datePublished;

        public DateTime DatePublished
        {
            get => _datePublished;
            set
            {
                if (_datePublished.Equals(value)) return;
                _datePublished = value;
                OnPropertyChanged(nameof(DatePublished));
            }
        }

        private DelegateCommand _likeCommand;

        public DelegateCommand LikeCommand
        {
            get => _likeCommand;
            set
            {
                if (Equals(_likeCommand, value)) return;
                _likeCommand = value;
                OnPropertyChanged(nameof(LikeCommand));
            }
        }

        private DelegateCommand _viewCommentsCommand;

        public DelegateCommand ViewCommentsCommand
        {
            get => _viewCommentsCommand;
            set
            {
                if (Equals(_viewCommentsCommand, value)) return;
                _viewCommentsCommand = value;
                OnPropertyChanged(nameof(ViewCommentsCommand));
            }
        }

        /// <summary>
        /// Built in the constructor from the local file "user.jpeg", and replaced only if something
        /// sets this property.
        /// </summary>
        private Image _userImage;

        public Image UserImage
        {
            get => _userImage;
            set
            {
                if (Equals(_userImage, value)) return;
                _userImage = value;
                OnPropertyChanged(nameof(UserImage));
            }
        }

        /// <summary>
        /// Counts every comment, not only the two in the preview.
        /// </summary>
        private int _commentCount;

        public int CommentCount
        {
            get => _commentCount;
            set
            {
                if (_commentCount == value) return;
                _commentCount = value;
                OnPropertyChanged(nameof(CommentCount));
            }
        }

        /// <summary>
        /// The preview: empty, or the first two comments.
        /// </summary>
        private ObservableRangeCollection<Comment> _comments;

        public ObservableRangeCollection<Comment> Comments
        {
            get => _comments;
            set
            {
                if (Equals(_comments, value)) return;
                _comments = value;
                OnPropertyChanged(nameof(Comments));
            }
        }

        /// <summary>
        /// The full comment list, which is the one passed to the comment view.
        /// </summary>
        private ObservableRangeCollection<Comment> _unfilteredComments;

        public ObservableRangeCollection<Comment> UnfilteredComments
        {
            get => _unfilteredComments;
            set
            {
                if (Equals(_unfilteredComments, value)) return;
                _unfilteredComments = value;
                OnPropertyChanged(nameof(UnfilteredComments));
            }
        }

        private LibraryContent _libraryContent;

        public LibraryContent LibraryContent
        {
            get => _libraryContent;
            set
            {
                if (Equals(_libraryContent, value)) return;
                _libraryContent = value;
                OnPropertyChanged(nameof(LibraryContent));
            }
        }

        #endregion

        #region Constructors

        public SocialDetailPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            ViewCommentsCommand = new DelegateCommand(OnViewCommentsCommand);
            AddCommentCommand = new DelegateCommand(OnAddCommentCommand);
            LikeCommand = new DelegateCommand(OnLikeCommand);
            UserImage = new Image
            {
                Source = ImageSource.FromFile("user.jpeg")
            };
            // The publish date starts as the time this view model was created, until the posted
            // date passed to OnNavigatingTo replaces it.
            DatePublished = DateTime.Now;
        }

        private async void OnAddCommentCommand()
        {
        }

        /// <summary>
        /// Toggles the flag: false becomes true, and a second tap returns it to false.
        /// </summary>
        private void OnLikeCommand()
        {
            LikedImage = !LikedImage;
        }


        /// <summary>
        /// Sends UnfilteredComments under the key "comments", so the comment page receives all four
        /// comments, not the two-item preview.
        /// </summary>
        private async void OnViewCommentsCommand()
        {
            NavigationParameters navparams = new NavigationParameters();

            navparams.Add("comments", UnfilteredComments);

            await _navigationService.NavigateAsync(MelriTix.Modules.Libraries.Options.NavigationParameters.CommentView, navparams);
        }

        #endregion

        #region Lifecycle

        /// <summary>
        /// Nothing here checks the navigation mode. Each call replaces LibraryContent and rebuilds
        /// both comment collections from the same four items.
        /// </summary>
        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            LibraryContent = (LibraryContent)parameters["libraryContent"];
            // When the lookup yields null, the ?? keeps the current value: the constructor's
            // DateTime.Now, or the date set by an earlier call.
            DatePublished = parameters.GetValue<DateTime?>("datePosted") ?? DatePublished;

            List<Comment> Commentslist = new List<Comment>
            {
                new Comment {Text = "Wow wat an awsome event" },

                new Comment {Text = "Wow wat an awsome event" },

                new Comment {Text = "Wjajk  kjjasjjkjkas " },

                new Comment {Text = "sdffsknls kjnafknas" },
            };

            // Always 4 here, because the list above is fixed.
            CommentCount = Commentslist.Count;

            UnfilteredComments = new ObservableRangeCollection<Comment>(Commentslist);
            // A new, empty collection on every call, so preview items never build up across
            // navigations.
            Comments = new ObservableRangeCollection<Comment>();

            // With fewer than two comments the preview stays empty. For example, a single comment
            // shows a count of 1 but no preview. With the four here, Take(2) picks the first two.
            if (Commentslist.Count >= 2)
            {
                Comments.ReplaceRange(Commentslist.Take(2).ToList());
            }


        }
        #endregion

    }
}
