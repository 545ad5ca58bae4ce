/*
 * Lets the user rate either a facility or an event and save the rating as a comment.
 * OnNavigatingTo stores the passed object and records which kind it is in RatingType.
 * OnSubmitCommand then uses RatingType to choose whose Id becomes the OwnerId, fills the rating,
 * date and user id into the single Comment made in the constructor, and saves it through the
 * stations service. The result sets HasSuccessfullySubmitedRating and drives the loading and toast
 * dialogs. OnNavigatingTo must run before a submit so that the owner and RatingType are set.
 */
using Acr.UserDialogs;
using MelriTix.Core.Models;
using MelriTix.Core.Settings;
using MelriTix.Core.ViewModels;
using MelriTix.Modules.Events.Models;
using MelriTix.Modules.Facilities.Models;
using MelriTix.Modules.Facilities.Services;
using FormsToolkit;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Threading.Tasks;
using Unity;
using Xamarin.Essentials;

namespace MelriTix.Modules.Facilities.ViewModels
{
    /// <summary>
    /// View model for rating either a facility or an event; which one is set by the navigation
    /// parameter.
    /// </summary>
    public class RatingPageViewModel : PrismBaseViewModel, IDestructible
    {

        /// <summary>
        /// Becomes true only when the save returns a non-null comment; it becomes false after a
        /// null result or any caught exception. The change notification lets bindings react to the
        /// outcome.
        /// </summary>
        private bool _hasSuccessfullySubmitedRating;
        public bool HasSuccessfullySubmitedRating
        {
            get { return _hasSuccessfullySubmitedRating; }
            set
            {
                if (_hasSuccessfullySubmitedRating == value)
                {
                    return;
                }

                _hasSuccessfullySubmitedRating = value;
                RaisePropertyChanged();
            }
        }

        private INavigationService _pageNavigationService;
        /// <summary>
        /// Holds the same navigation service that the base class receives, exposed as a public
        /// bindable property.
        /// </summary>
        public INavigationService NavigationService
        {
            get { return _pageNavigationService; }
            set
            {
                if (Equals(_pageNavigationService, value))
                {
                    return;
                }

                _pageNavigationService = value;
                RaisePropertyChanged();
            }
        }

        private Station _facility;
        /// <summary>
        /// Set only when a "facility" parameter arrives; OnSubmitCommand reads its Id only when
        /// RatingType is "facility".
        /// </summary>
        public Station Facility
        {
            get { return _facility; }
            set
            {
                if (Equals(_facility, value))
                {
                    return;
                }

                _facility = value;
                RaisePropertyChanged();
            }
        }

        private Event _event;
        /// <summary>
        /// Set only when an "event" parameter arrives and no "facility" key is present; its Id is
        /// read only when RatingType is "event".
        /// </summary>
        public Event Event
        {
            get { return _event; }
            set
            {
                if (Equals(_event, value))
                {
                    return;
                }

                _event = value;
                RaisePropertyChanged();
            }
        }

        private Comment _comment;
        /// <summary>
        /// One Comment instance lives for the whole page, so a second submit sends the same object
        /// again with the new rating and date written over the old ones.
        /// </summary>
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

        private string _starGroupName;
        public string StarGroupName
        {
            get { return _starGroupName; }
            set
            {
                if (string.Equals(_starGroupName, value, StringComparison.Ordinal))
                {
                    return;
                }

                _starGroupName = value;
                RaisePropertyChanged();
            }
        }

        private IStationsService _stationsService;
        /// <summary>
        /// Resolved from the container in the constructor rather than taken as a constructor
        /// argument.
        /// </summary>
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

        private IUnityContainer _container;
        private IUnityContainer _unityContainer
        {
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

        private string _ratingType;
        /// <summary>
        /// Holds "facility" or "event", or stays null when neither key was passed. OnSubmitCommand
        /// compares it by exact string match.
        /// </summary>
        private string RatingType
        {
            get
            { return _ratingType; }
            set
            {
                if (string.Equals(_ratingType, value, StringComparison.Ordinal))
                {
                    return;
                }

                _ratingType = value;
                RaisePropertyChanged();
            }
        }

        public RatingPageViewModel(INavigationService navigationService, IUnityContainer unityContainer) : base(navigationService)
        {
            _unityContainer = unityContainer;
            _dataService = _unityContainer.Resolve<IStationsService>();
            Comment = new Comment();

            // A unique group name for each page instance keeps its star controls apart from star
            // controls on other pages.
            StarGroupName = Guid.NewGuid().ToString();
            NavigationService = navigationService;
        }

        /// <summary>
        /// rating is the star value chosen by the view. Any exception is caught here, so the caller
        /// never sees one.
        /// </summary>
        public async Task OnSubmitCommand(int rating)
        {
            try
            {
                // The network check runs before ShowLoading, so returning here leaves no loading
                // dialog to close.
                var internetAccess = Connectivity.NetworkAccess;
                if (internetAccess != NetworkAccess.Internet)
                {
                    UserDialogs.Instance.Alert("No internet");
                    return;
                }

                var person = SheshaSettings.GetUserInfo();

                UserDialogs.Instance.ShowLoading();

                // If neither "facility" nor "event" was passed, OwnerId is left unset and the
                // comment is saved without an owner.
                if (RatingType == "event")
                    Comment.OwnerId = Event.Id.ToString();
                else if (RatingType == "facility")
                    Comment.OwnerId = Facility.Id.ToString();

                // The star value from the view is stored unchanged.
                Comment.Rating = rating;
                // Uses device local time, not UTC.
                Comment.PostedDate = DateTime.Now;
                // A missing user is sent with id 0.
                Comment.PostedByUserId = SheshaSettings.UserId;

                // If the save throws, control jumps to the catch block, which shows the failure
                // toast, clears the flag and closes the loading dialog.
                var newComment = await _dataService.SaveCommentAsync(Comment);

                if (newComment != null)
                {
                    // Tells other pages to reload their rating comments; it is sent only after a
                    // successful save.
                    MessagingService.Current.SendMessage("refreshRatingComments");
                    HasSuccessfullySubmitedRating = true;
                    UserDialogs.Instance.HideLoading();
                    UserDialogs.Instance.Toast("Successful!");
                }
                else
                {
                    UserDialogs.Instance.Toast("Failed to send comment");
                    // The view still goes back, but passes no unsaved comment along.
                    HasSuccessfullySubmitedRating = false;
                    UserDialogs.Instance.HideLoading();
                }
                
            }
            catch (Exception)
            {
                // This also covers exceptions raised after ShowLoading, such as reading Id from a
                // null Event or Facility. HideLoading therefore runs on every exception path.
                UserDialogs.Instance.Toast("Failed to send comment");
                HasSuccessfullySubmitedRating = false;
                UserDialogs.Instance.HideLoading();
            }
        }

        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);

            // "facility" is checked first, so if both keys are present the facility is rated.
            if (parameters.ContainsKey("facility"))
            {
                // A value that is not a Station makes this cast throw. The throw happens during
                // navigation, outside the try block in OnSubmitCommand.
                Facility = (Station)parameters["facility"];
                RatingType = "facility";
               
            }
            else if (parameters.ContainsKey("event"))
            {
                // A value that is not an Event makes this cast throw during navigation, the same
                // as the facility cast.
                Event = (Event)parameters["event"];
                RatingType = "event";
            }
        }

        public void Destroy()
        {
            // Unsubscribes "submit" even though this class never subscribes to it.
            MessagingService.Current.Unsubscribe("submit");
        }
    }
}
