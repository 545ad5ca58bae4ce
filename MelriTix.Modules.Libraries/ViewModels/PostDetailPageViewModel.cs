/*
 * Shows one post with its comments and opens its attached file. Forward navigation takes the
 * PostItem from the "Post" parameter, picks its image, resets tags and comments, and forces a
 * comment fetch. Comments come through the LocalMachine blob cache under a key per post id and
 * replace the post's comment list when they arrive. OpenFile streams .mp3 and .mp4 files to the
 * video page and downloads any other file, opening PDFs in the PDF viewer and other types through
 * the platform file manager. PostComment and PostLike call the library service and turn any
 * exception into false or null.
 */
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using MvvmHelpers;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Unity;
using Akavache;
using Plugin.Media;
using Xamarin.Essentials;
using Xamarin.Forms;
using MelriTix.Core.Settings;
using MelriTix.Modules.Libraries.Helpers;
using MelriTix.Core.ViewModels;
using MelriTix.Core.Services;
using MelriTix.Modules.Libraries.Converters;
using MelriTix.Modules.Libraries.Models;
using MelriTix.Modules.Libraries.Services;
using System.IO;
using MelriTix.Core.Extensions;

namespace MelriTix.Modules.Libraries.ViewModels
{
    public class PostDetailPageViewModel : PrismBaseViewModel, INavigationAware
    {
        /// <summary>
        /// Built in OnNavigatingTo with either the placeholder image or the post's ImageUrl as its
        /// source.
        /// </summary>
        Xamarin.Forms.Image _image;
        public Xamarin.Forms.Image Image
        {
            get { return _image; }
            set
            {
                if (Equals(_image, value))
                    return;
                _image = value;
                OnPropertyChanged();
            }
        }

        ILibraryService dataService;
        public ILibraryService _dataService
        {
            get => dataService;
            set
            {
                if (Equals(dataService, value))
                    return;
                dataService = value;
                OnPropertyChanged();
            }
        }

        IUnityContainer container;
        public IUnityContainer _unityContainer
        {
            get => container;
            set
            {
                if (Equals(container, value))
                    return;
                container = value;
                OnPropertyChanged();
            }
        }

        DelegateCommand _openFileCommand;
        public DelegateCommand OpenFileCommand
        {
            get => _openFileCommand;
            set
            {
                if (Equals(_openFileCommand, value))
                    return;
                _openFileCommand = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The constructor sets this from a converter, but forward navigation then sets it to
        /// black.
        /// </summary>
        Xamarin.Forms.Color _shapeViewDetailColor;
        public Xamarin.Forms.Color ShapeViewDetailColor
        {
            get { return _shapeViewDetailColor; }
            set
            {
                if (_shapeViewDetailColor == value)
                    return;
                _shapeViewDetailColor = value;
                OnPropertyChanged();
            }
        }

        public PostDetailPageViewModel(INavigationService navigationService, IUnityContainer unityContainer)
         : base(navigationService)

        {
            _unityContainer = unityContainer;
            _dataService = unityContainer.Resolve<ILibraryService>();
            OpenFileCommand = new DelegateCommand(OpenFile);
            // The static PostListPageViewModel.libraryId is passed to the converter; the type,
            // parameter and culture arguments are null.
            ShapeViewDetailColor = (Color)new LibraryColorConverter().Convert(PostListPageViewModel.libraryId,null,null,null);
        }

        PostItem _viewModelData;
        public PostItem ViewModelData
        {
            get { return _viewModelData; }
            set
            {
                if (Equals(_viewModelData, value))
                    return;
                _viewModelData = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Setting force skips the 30-minute age check, so the remote fetch runs even while the
        /// cache is fresh.
        /// </summary>
        public void GetComments(bool force = false)
        {
            if (!IsConnected)
            {
                UserDialogs.Instance.Toast("No internet");
                return;
            }

            var blob = BlobCache.LocalMachine;

            // The key is per post, e.g. "Comments17", and GetAndFetchLatest can return the cached
            // comments and then the fetched ones, so the subscriber may run twice.
            blob.GetAndFetchLatest("Comments" + ViewModelData.Id,
                () => _dataService.GetRemoteCommentsAsync(ViewModelData.Id),
                offset =>
                {
                    // Comments cached 45 minutes ago give 45 > 30, so they are fetched again;
                    // comments cached 10 minutes ago are kept unless force is set.
                    var elapsed = DateTimeOffset.Now - offset;
                    return force || elapsed > new TimeSpan(0, 30, 0); //Cache expired after 30 minutes
                }).Subscribe(comments =>
                {
                    // ReplaceRange swaps the entire list in one change notification, so each
                    // emission replaces the comments rather than adding to them.
                    ViewModelData.CommentItems.ReplaceRange(comments);
                });
        }

        public void OpenFile()
        {
            // The whole body runs on the main thread, and the loading indicator is hidden in
            // finally on every path.
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    UserDialogs.Instance.ShowLoading();
                    var fileService = DependencyService.Get<IFileManager>();
                    var localDownloadService = DependencyService.Get<IDownload>();
                    // Audio and video, with the extension compared in any case, are streamed from
                    // the URL with an access token added instead of being downloaded.
                    if (System.IO.Path.GetExtension(ViewModelData.FileName).Equals(".mp3",StringComparison.CurrentCultureIgnoreCase) || System.IO.Path.GetExtension(ViewModelData.FileName).Equals(".mp4", StringComparison.CurrentCultureIgnoreCase))
                    {
                        var navparams = new NavigationParameters();

                        navparams.Add("title", Path.GetFileNameWithoutExtension(ViewModelData.FileName));
                        navparams.Add("url", ViewModelData.LibraryUrl.WithAccessToken());
                        await _navigationService.NavigateAsync("VideoPage", navparams);
                    }
                    else
                    {
                        // A null FileName is passed as an empty string to the download service.
                        var path = await localDownloadService.DownloadFileAsync(ViewModelData.LibraryUrl, ViewModelData.FileName ?? "");
                        UserDialogs.Instance.HideLoading();
                        if (System.IO.Path.GetExtension(path).Equals(".pdf", StringComparison.CurrentCultureIgnoreCase))
                        {
                            var navparams = new NavigationParameters();

                            navparams.Add("url", path);
                            navparams.Add("title", Path.GetFileNameWithoutExtension(ViewModelData.FileName));
                            // canExport is fixed to 1 here, unlike the list page, which passes the
                            // item's own setting.
                            navparams.Add("canExport", 1);
                            navparams.Add("filePath", path);
                            await _navigationService.NavigateAsync("PdfViewPage", navparams);
                        }
                        else
                        {
                            // A downloaded file that is not a PDF is handed to the platform file
                            // manager, with false as its second argument.
                            fileService.Open(path, false);
                        }
                    }
                }
                catch (Exception)
                {
                    // Any failure while opening shows an error naming the file for 2000
                    // milliseconds.
                    UserDialogs.Instance.ShowError("Failed to open " + ViewModelData.FileName, 2000);
                    return;
                }
                finally
                {
                    UserDialogs.Instance.HideLoading();
                }
               
            });
        }


        public async Task<bool> PostComment(CommentItem comment)
        {
            try
            {
                var remoteComment = await _dataService.PostRemoteCommentAsync(comment);
                // The local comment, not the server's copy, goes to the top of the list.
                if (remoteComment != null)
                    ViewModelData.CommentItems.Insert(0, comment);

                // True only when the server took the comment; a null result means nothing was
                // posted.
                return await Task.FromResult(remoteComment != null);
            }
            catch (Exception)
            {
                return await Task.FromResult(false);
            }
        }

        public async Task<LikeItem> PostLike(LikeItem likeItem)
        {
            try
            {
                // Likes are sent through a PostRemoteCommentAsync overload; any exception returns
                // null.
                return await _dataService.PostRemoteCommentAsync(likeItem);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            // Coming back from a page opened here keeps what is shown.
            if (parameters.GetNavigationMode() == NavigationMode.Back) return;
            // A forward navigation must carry a PostItem under "Post" for this cast and the steps
            // after it.
            ViewModelData = (PostItem)parameters["Post"];
            ShapeViewDetailColor = Color.Black;

            var defaultImg = (string)new LibraryPlaceholderConverter().Convert(ViewModelData.LibraryId,null,null,null);
            // When the placeholder converter gives the podcast image, the post's ImageUrl is
            // overwritten with it.
            if (defaultImg.Equals("podcastplaceholder.jpg"))
            {
                ViewModelData.ImageUrl = defaultImg;
                Image = new Xamarin.Forms.Image{ Source = defaultImg };
            }
            else
            {
                Image = new Xamarin.Forms.Image{ Source = ViewModelData.ImageUrl };
            }

            LoadPage();
        }

        private void LoadPage()
        {
            // Tags are reset to a fixed list, and a new empty comment list is set up before the
            // fetch fills it.
            ViewModelData.Tags = new ObservableRangeCollection<string> { "attachment", "ic", "internalcommunications" };
            ViewModelData.CommentItems = new ObservableRangeCollection<CommentItem>();

            GetComments(true);
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
        }
    }
}
