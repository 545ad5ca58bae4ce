/*
 * Prepares and posts a new comment. The constructor resolves IStationsService from the Unity
 * container and creates a Comment prefilled with the current user's alias and id. OnNavigatingTo
 * then fills in the owner and an optional image from the navigation parameters, so it must follow
 * the constructor. OnSubmitCommand checks connectivity, stamps the posting time and saves the
 * comment. It then navigates back, passing the saved comment under "comment" on success. Destroy
 * clears the preview and the comment, so neither is usable after teardown.
 */
using Acr.UserDialogs;
using MelriTix.Core.Helpers;
using MelriTix.Core.Models;
using MelriTix.Core.Settings;
using MelriTix.Core.ViewModels;
using MelriTix.Modules.Facilities.Services;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Threading.Tasks;
using Unity;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace MelriTix.Modules.Facilities.ViewModels
{
    public class NewCommentPageViewModel : PrismBaseViewModel, IDestructible
    {
        /// <summary>
        /// Set only in OnNavigatingTo when a non-empty image path is passed in.
        /// </summary>
        private Image _previewImage;

        public Image PreviewImage
        {
            get { return _previewImage; }
            set
            {
                if (Equals(_previewImage, value))
                {
                    return;
                }

                _previewImage = value;
                RaisePropertyChanged();
            }
        }

        private bool _hasImage;

        public bool HasImage
        {
            get { return _hasImage; }
            set
            {
                if (_hasImage == value)
                {
                    return;
                }

                _hasImage = value;
                RaisePropertyChanged();
            }
        }

        private Comment _comment;

        public Comment Comment
        {
            get { return _comment; }
            set
            {
                if (Equals(_comment, value))
                {
                    return;
                }

                _comment = value;
                RaisePropertyChanged();
            }
        }

        private string _imagePath;
        public string ImagePath
        {
            get { return _imagePath; }
            set
            {
                if (string.Equals(_imagePath, value, StringComparison.Ordinal))
                {
                    return;
                }

                _imagePath = value;
                RaisePropertyChanged();
            }
        }

        private IUnityContainer _container;

        /// <summary>
        /// Holds the container given to the constructor, which uses it to resolve the stations
        /// service.
        /// </summary>
        private IUnityContainer _unityContainer {
            get
            { return _container; }
            set
            {
                if (Equals(_container, value))
                {
                    return;
                }

                _container = value;
                RaisePropertyChanged();
            }
        }
        private IStationsService _stationsService;
        private IStationsService _dataService
        {
            get
            { return _stationsService; }
            set
            {
                if (Equals(_stationsService, value))
                {
                    return;
                }

                _stationsService = value;
                RaisePropertyChanged();
            }
        }
        private DelegateCommand _submitCommand;
        public DelegateCommand SubmitCommand
        {
            get { return _submitCommand; }
            set
            {
                if (Equals(_submitCommand, value))
                {
                    return;
                }

                _submitCommand = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Comment defaults: user type 0, not private, and an alias taken from the stored user
        /// info. The alias is null when GetUserInfo returns null, because of the ?. operator.
        /// </summary>
        public NewCommentPageViewModel(INavigationService navigationService, IUnityContainer unityContainer) : base(navigationService)
        {
            _unityContainer = unityContainer;
            _dataService = _unityContainer.Resolve<IStationsService>();
            // DelegateCommand takes a synchronous Action, so the async submit is wrapped in an
            // async lambda.
            SubmitCommand = new DelegateCommand(async () => await OnSubmitCommand());

            var person = SheshaSettings.GetUserInfo();
            Comment = new Comment
            {
                 PostedByUserType = 0 ,
                 PostedByAlias = person?.FullName,
                 PostedByUserId = SheshaSettings.UserId,
                 IsPrivate = false
            };
        }


        private async Task OnSubmitCommand()
        {
            var internetAccess = Connectivity.NetworkAccess;
            // Only NetworkAccess.Internet goes on. Every other access level shows a toast and
            // returns without saving.
            if (internetAccess != NetworkAccess.Internet)
            {
                UserDialogs.Instance.Toast("No internet");
                return;
            }

            // Disposing this handle closes the loading dialog. On success it is closed after
            // navigating back, on failure before.
            var loading = UserDialogs.Instance.Loading("Loading...", null, null, true);

            // PostedDate is set to local time just before saving, not when the page opened.
            Comment.PostedDate = DateTime.Now;
            var newComment = await _dataService.SaveCommentAsync(Comment);

            // A null result from SaveCommentAsync counts as failure. The page still goes back, but
            // with no parameters, and then an alert is shown.
            if (newComment != null)
            {
                var navParams = new NavigationParameters();
                navParams.Add("comment", newComment);
                await _navigationService.GoBackAsync(navParams);
                loading.Dispose();
                UserDialogs.Instance.Toast("Successful!");
            }
            else
            {
                loading.Dispose();
                await _navigationService.GoBackAsync();
                UserDialogs.Instance.Alert("Network error occured");
            }

            IsBusy = false;
            return;
        }

        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);

            // When a key is missing, TryGetValue leaves the out value null, so OwnerType and
            // OwnerId become null.
            parameters.TryGetValue<int?>("ownerType", out int? ownerType);
            parameters.TryGetValue<string>("ownerId", out string ownerId);
            parameters.TryGetValue<string>("previewImage", out string previewImage);

            Comment.OwnerType = ownerType;
            Comment.OwnerId = ownerId;
            
            // The same path serves as the preview's image source and is converted to base64 for
            // the saved comment. With no path, ImageBase64 is left unset.
            if (!string.IsNullOrEmpty(previewImage))
            {
                PreviewImage = new Image();
                PreviewImage.Source = previewImage;

                Comment.ImageBase64 = IOHelper.ConvertPathToBase64String(previewImage);
            }
        }

        /// <summary>
        /// The preview and comment are cleared before the base teardown runs.
        /// </summary>
        public override void Destroy()
        {
            PreviewImage = null;
            Comment = null;

            base.Destroy();
        }
    }
}
