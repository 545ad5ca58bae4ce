/*
 * Collects one comment on a gallery item and saves it through the library service, then returns to
 * the previous page. The constructor builds a Comment filled in from the signed-in user's details.
 * OnNavigatingTo then stamps that Comment with the owner type and owner id from the caller and
 * takes over the caller's comment list. The submit step rejects empty text and a missing internet
 * connection, uses IsSubmitting to block a second save while one is running, and goes back with
 * the saved comment and the list as navigation parameters. Cancel goes back with no parameters.
 */
using System;
using Prism.AppModel;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Navigation;
using MelriTix.Core.Models;
using Acr.UserDialogs;
using Microsoft.AppCenter.Crashes;
using MelriTix.Core.Settings;
using MelriTix.Core.ViewModels;
using MelriTix.Modules.Libraries.Models;
using Unity;
using MelriTix.Modules.Libraries.Services;

namespace MelriTix.Modules.Libraries.ViewModels
{
    public class GalleryCommentPageViewModel : PrismBaseViewModel
    {
        /// <summary>
        /// A re-entry guard for submit: it is true from the start of a save until it finishes or
        /// fails.
        /// </summary>
        private bool isSubmitting;
        public bool IsSubmitting
        {
            get => isSubmitting;
            set
            {
                if (isSubmitting == value) return;
                isSubmitting = value;
                OnPropertyChanged();
            }
        }

        private DelegateCommand cancelCommand;
        public DelegateCommand CancelCommand
        {
            get => cancelCommand;
            set
            {
                if (Equals(cancelCommand, value)) return;
                cancelCommand = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The collection handed in by the calling page, returned unchanged in the back-navigation
        /// parameters so that page can reuse it.
        /// </summary>
        private MvvmHelpers.ObservableRangeCollection<Comment> comments;
        public MvvmHelpers.ObservableRangeCollection<Comment> Comments
        {
            get => comments;
            set
            {
                if (Equals(comments, value)) return;
                comments = value;
                OnPropertyChanged();
            }
        }

        private Comment comment;
        public Comment Comment
        {
            get => comment;
            set
            {
                if (Equals(comment, value)) return;
                comment = value;
                OnPropertyChanged();
            }
        }

        private string imagePath;
        public string ImagePath
        {
            get => imagePath;
            set
            {
                if (string.Equals(imagePath, value, StringComparison.Ordinal)) return;
                imagePath = value;
                OnPropertyChanged();
            }
        }

        private IUnityContainer unityContainer;
        /// <summary>
        /// A private property, so replacing the container also raises a property-changed
        /// notification; the same holds for _dataService below.
        /// </summary>
        private IUnityContainer _unityContainer
        {
            get => unityContainer;
            set
            {
                if (Equals(unityContainer, value)) return;
                unityContainer = value;
                OnPropertyChanged();
            }
        }

        private ILibraryService dataService;
        private ILibraryService _dataService
        {
            get => dataService;
            set
            {
                if (Equals(dataService, value)) return;
                dataService = value;
                OnPropertyChanged();
            }
        }

        private DelegateCommand submitCommand;

        public DelegateCommand SubmitCommand
        {
            get => submitCommand;
            set
            {
                if (Equals(submitCommand, value)) return;
                submitCommand = value;
                OnPropertyChanged();
            }
        }

        public GalleryCommentPageViewModel(INavigationService navigationService, IUnityContainer unityContainer) : base(navigationService)
        {
            _unityContainer = unityContainer;
            _dataService = _unityContainer.Resolve<ILibraryService>();

            // The lambda awaits OnSubmitCommand, which catches its own exceptions, so failures do
            // not escape the command.
            SubmitCommand = new DelegateCommand(async () => await OnSubmitCommand());
            CancelCommand = new DelegateCommand(OnCancelCommand);

            // When no user info is stored, the alias becomes null and the user id becomes 0.
            var user = LorverelSettings.GetUserInfo();

            Comment = new Comment()
            {
                PostedByUserType = 0,
                PostedByAlias = user?.FullName,
                PostedByUserId = user?.Id ?? 0,
                IsPrivate = false
            };
        }

        /// <summary>
        /// Checks run in order: text, then connectivity, then the re-entry guard, and only then the
        /// save.
        /// </summary>
        private async Task OnSubmitCommand()
        {
            try
            {
                // Null, empty or whitespace-only text is refused before any network check.
                if (string.IsNullOrWhiteSpace(Comment.Text))
                {
                    UserDialogs.Instance.Alert("Please enter a comment");
                    return;
                }

                // Only full Internet access passes; any other access state shows the toast and
                // skips the save.
                if (Xamarin.Essentials.Connectivity.NetworkAccess != Xamarin.Essentials.NetworkAccess.Internet)
                {
                    UserDialogs.Instance.Toast("No internet");
                    return;
                }

                if (!IsSubmitting)
                {
                    UserDialogs.Instance.ShowLoading();
                    IsSubmitting = true;

                    // The posted time is the device's local time, stamped just before saving.
                    Comment.PostedDate = DateTime.Now;

                    Comment comment = await _dataService.SaveCommentAsync(Comment);
                    // A null result from the service counts as a failed save.
                    if (comment != null)
                    {
                        var navParams = new NavigationParameters();
                        navParams.Add("comment", comment);
                        navParams.Add("comments", Comments);
                        // Navigation back happens before the overlay is hidden and the success
                        // toast is shown.
                        await _navigationService.GoBackAsync(navParams);
                        UserDialogs.Instance.HideLoading();
                        UserDialogs.Instance.Toast("Successful!");
                    }
                    else
                    {
                        UserDialogs.Instance.HideLoading();
                        // On failure it still leaves the page, but without parameters, so the
                        // caller receives no new comment.
                        await _navigationService.GoBackAsync();
                        UserDialogs.Instance.Alert("Network error occured");
                    }

                    // Both flags are cleared after either outcome, so the user can submit again.
                    IsBusy = false;
                    IsSubmitting = false;
                }
            }
            catch (Exception ex)
            {
                // Clears the guard and the overlay so the page stays usable after an exception,
                // then reports the error to App Center.
                IsSubmitting = false;
                UserDialogs.Instance.HideLoading();
                UserDialogs.Instance.Alert("An error occured, please connect to the internet and try again");
                Crashes.TrackError(ex);
            }
        }

        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);

            // A missing ownerType leaves the nullable int null, and a missing ownerId leaves the
            // string null.
            parameters.TryGetValue("ownerType", out int? ownerType);
            parameters.TryGetValue("ownerId", out string ownerId);
            Comments = (MvvmHelpers.ObservableRangeCollection<Comment>) parameters["comments"];
            // A null list from the caller is replaced with an empty one, so Comments always holds
            // a collection.
            if (Comments == null)
            {
                Comments = new MvvmHelpers.ObservableRangeCollection<Comment>();
            }
            // Writes onto the Comment built in the constructor, so the owner fields are set before
            // any submit.
            Comment.OwnerType = ownerType;
            Comment.OwnerId = ownerId;
        }

        /// <summary>
        /// Leaves the page without saving and without parameters.
        /// </summary>
        private async void OnCancelCommand()
        {
            await _navigationService.GoBackAsync();
        }
    }
}
