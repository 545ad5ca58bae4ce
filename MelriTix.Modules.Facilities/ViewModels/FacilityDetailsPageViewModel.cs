/*
 * View model for a facility details page with a map, a comment list and an image gallery. On a new
 * navigation, OnNavigatingTo takes the Station from the "item" parameter, centres the map on it
 * and builds one pin. On the first appearance, OnAppearing subscribes to the station service's
 * comments, and RefreshComments splits them into text comments and gallery images. When the page
 * is reached again with a Comment parameter, AddCommentControls merges that comment in locally.
 * The commands dial, email, open maps, or navigate to the carousel, comment and rating pages, and
 * all of them read Facility, so it must be set first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using FormsToolkit;
using Microsoft.AppCenter.Crashes;
using MvvmHelpers;
using Plugin.Media.Abstractions;
using Prism.AppModel;
using Prism.Commands;
using Prism.Common;
using Prism.Navigation;
using MelriTix.Core.Extensions;
using MelriTix.Core.Models;
using MelriTix.Core.Services;
using MelriTix.Core.Settings;
using MelriTix.Core.ViewModels;
using MelriTix.Modules.Facilities.Models;
using MelriTix.Modules.Facilities.Options;
using MelriTix.Modules.Facilities.Services;
using Unity;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace MelriTix.Modules.Facilities.ViewModels
{
    /// <summary>
    /// Prism calls OnNavigatingTo and the lifecycle methods. Facility, IsInit and Rated carry state
    /// between those calls and the commands.
    /// </summary>
    public class FacilityDetailsPageViewModel : PrismBaseViewModel, INavigatingAware, IPageLifecycleAware
    {
        private GalleryImage selectedImage;
        private DelegateCommand _callCommand;
        private DelegateCommand _emailCommand;
        private DelegateCommand<GalleryImage> _imageClickedCommand;
        private ObservableRangeCollection<GalleryImage> _images;
        private ObservableRangeCollection<Comment> _comments;
        private System.Collections.ObjectModel.ObservableCollection<CalloutPin> _pins;
        private IUnityContainer __unityContainer;
        private DelegateCommand _callingCommand;
        private DelegateCommand _cameraTappedCommand;
        private DelegateCommand _rateCommand;
        private DelegateCommand _commentCommand;
        private DelegateCommand _navigateToAddressCommand;
        private IStationsService _stationsService;
        private IStationModuleConfiguration options;

        /// <summary>
        /// Each setter in this class compares the old and new values and returns early when they
        /// match. PropertyChanged is raised only when the value actually changes.
        /// </summary>
        public GalleryImage SelectedImage
        {
            get => selectedImage;
            set
            {
                if (Equals(selectedImage, value)) return;
                selectedImage = value;
                OnPropertyChanged();
            }
        }

        public DelegateCommand CallCommand
        {
            get => _callCommand;
            set
            {
                if (Equals(_callCommand, value)) return;
                _callCommand = value;
                OnPropertyChanged();
            }
        }

        public DelegateCommand EmailCommand
        {
            get => _emailCommand;
            set
            {
                if (Equals(_emailCommand, value)) return;
                _emailCommand = value;
                OnPropertyChanged();
            }
        }

        public DelegateCommand<GalleryImage> ImageClickedCommand
        {
            get => _imageClickedCommand;
            set
            {
                if (Equals(_imageClickedCommand, value)) return;
                _imageClickedCommand = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The constructor creates this collection and RefreshComments refills it in place. The
        /// same instance is passed to the carousel page, so that page sees the current gallery.
        /// </summary>
        public ObservableRangeCollection<GalleryImage> Images
        {
            get => _images;
            set
            {
                if (Equals(_images, value)) return;
                _images = value;
                OnPropertyChanged();
            }
        }

        public ObservableRangeCollection<Comment> Comments
        {
            get => _comments;
            set
            {
                if (Equals(_comments, value)) return;
                _comments = value;
                OnPropertyChanged();
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<CalloutPin> Pins
        {
            get => _pins;
            set
            {
                if (Equals(_pins, value)) return;
                _pins = value;
                OnPropertyChanged();
            }
        }

        public const bool CanComment = true;
        private Position mapCenter;
        private bool showComments;
        private bool loadingComments;
        private MapSpan _mapRegion;
        private Position _mapPosition;
        private bool showImages;
        /// <summary>
        /// Only ever set to true in this class, either by RefreshComments or by AddCommentControls.
        /// Once set, OnRateCommand shows an alert instead of opening the rating page.
        /// </summary>
        public bool Rated { get => rated; set { if (rated == value) return; rated = value; OnPropertyChanged(); } }

        public Position MapCenter
        {
            get => mapCenter;
            set
            {
                if (mapCenter == value) return;
                mapCenter = value;
                OnPropertyChanged();
            }
        }

        public bool ShowComments
        {
            get => showComments;
            set
            {
                if (showComments == value) return;
                showComments = value;
                OnPropertyChanged();
            }
        }

        public bool LoadingComments
        {
            get => loadingComments;
            set
            {
                if (loadingComments == value) return;
                loadingComments = value;
                OnPropertyChanged();
            }
        }

        public MapSpan MapRegion
        {
            get => _mapRegion;
            set
            {
                if (_mapRegion == value) return;
                _mapRegion = value;
                OnPropertyChanged();
            }
        }

        public Position MapPosition
        {
            get => _mapPosition;
            set
            {
                if (_mapPosition == value) return;
                _mapPosition = value;
                OnPropertyChanged();
            }
        }

        public bool ShowImages
        {
            get => showImages;
            set
            {
                if (showImages == value) return;
                showImages = value;
                OnPropertyChanged();
            }
        }

        private bool rated;
        public bool DontShowCallout { get => dontShowCallout; set { if (dontShowCallout == value) return; dontShowCallout = value; OnPropertyChanged(); } }
        /// <summary>
        /// Starts as true. Nothing in this class changes it afterwards.
        /// </summary>
        private bool dontShowCallout = true;

        private Station _facility;

        /// <summary>
        /// Guards OnAppearing so comments are requested only once. The error callback in
        /// LoadComments clears it so the next appearance retries.
        /// </summary>
        private bool IsInit;
        public Station Facility
        {
            get => _facility;
            set
            {
                if (Equals(_facility, value)) return;
                _facility = value;
                OnPropertyChanged();
            }
        }

        private IUnityContainer _unityContainer
        {
            get => __unityContainer;
            set
            {
                if (Equals(__unityContainer, value)) return;
                __unityContainer = value;
                OnPropertyChanged();
            }
        }

        public DelegateCommand CallingCommand
        {
            get => _callingCommand;
            set
            {
                if (Equals(_callingCommand, value)) return;
                _callingCommand = value;
                OnPropertyChanged();
            }
        }

        public DelegateCommand CameraTappedCommand
        {
            get => _cameraTappedCommand;
            set
            {
                if (Equals(_cameraTappedCommand, value)) return;
                _cameraTappedCommand = value;
                OnPropertyChanged();
            }
        }

        public DelegateCommand RateCommand
        {
            get => _rateCommand;
            set
            {
                if (Equals(_rateCommand, value)) return;
                _rateCommand = value;
                OnPropertyChanged();
            }
        }

        public DelegateCommand CommentCommand
        {
            get => _commentCommand;
            set
            {
                if (Equals(_commentCommand, value)) return;
                _commentCommand = value;
                OnPropertyChanged();
            }
        }

        public DelegateCommand NavigateToAddressCommand
        {
            get => _navigateToAddressCommand;
            set
            {
                if (Equals(_navigateToAddressCommand, value)) return;
                _navigateToAddressCommand = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Private wrapper over _stationsService that raises change notification like the public
        /// properties. Only LoadComments reads it.
        /// </summary>
        private IStationsService _dataService
        {
            get => _stationsService;
            set
            {
                if (Equals(_stationsService, value)) return;
                _stationsService = value;
                OnPropertyChanged();
            }
        }

        public IStationModuleConfiguration Options { get => options; set { if (Equals(options, value)) return; options = value; OnPropertyChanged(); } }

        /// <summary>
        /// Images and Comments are created here so that RefreshComments, AddCommentControls and the
        /// carousel navigation never see null collections. Pins stays null until LoadingMapInfo
        /// runs.
        /// </summary>
        public FacilityDetailsPageViewModel(INavigationService navigationService, IUnityContainer unityContainer, IStationsService stationsService, IStationModuleConfiguration options) : base(navigationService)
        {
            _dataService = stationsService;
            Options = options;
            CallCommand = new DelegateCommand(OnCallCommand);
            EmailCommand = new DelegateCommand(OnEmailCommand);

            RateCommand = new DelegateCommand(OnRateCommand);
            ImageClickedCommand = new DelegateCommand<GalleryImage>(OnImageClickedCommand);
            CommentCommand = new DelegateCommand(OnCommentCommand);
            NavigateToAddressCommand = new DelegateCommand(OnNavigateToAddress);
            // The async handler is wrapped in a lambda because DelegateCommand takes a void
            // action. Any exception after the first await is not observed by the command.
            CameraTappedCommand = new DelegateCommand(async () => await OnCameraTappedCommand());
            Images = new ObservableRangeCollection<GalleryImage>();
            Comments = new ObservableRangeCollection<Comment>();
        }

        private void OnCallCommand()
        {
            // TrySafe receives the contact number and opens the platform phone dialer with it.
            Facility.ContactNumber.TrySafe(x => { Xamarin.Essentials.PhoneDialer.Open(x); });
        }

        public void OnEmailCommand()
        {
            Facility.ContactEmail.TrySafe(x => { Device.OpenUri(new Uri("mailto:" + x)); });
        }

        private void OnImageClickedCommand(GalleryImage selectedImage)
        {
            // Navigation is marshalled onto the UI thread. Any failure is sent to App Center
            // instead of crashing the command.
            Device.BeginInvokeOnMainThread(async () => {
                try
                {
                    var navparams = new NavigationParameters();
                    navparams.Add("images", Images);
                    // The clicked image's ImageId is sent next to the full gallery, so the
                    // carousel page can pick which image to show first.
                    navparams.Add("id", selectedImage.ImageId);
                    await _navigationService.NavigateAsync("PelrivikImageCarouselPage", navparams);
                }
                catch (Exception ex)
                {
                    Crashes.TrackError(ex);
                }
            });

        }

        private async void OnCommentCommand()
        {
            await OpenCommentPage();
        }

        /// <summary>
        /// Reads MapCenter, so OnNavigatingTo must assign it before calling this. The region is a
        /// 10 metre radius around the facility, and the pin takes the facility name as its title
        /// and the phone number as its subtitle.
        /// </summary>
        private void LoadingMapInfo()
        {
            Pins = new System.Collections.ObjectModel.ObservableCollection<CalloutPin>();
            MapRegion = MapSpan.FromCenterAndRadius(MapCenter, Distance.FromMeters(10));

            var pin = new CalloutPin()
            {
                Title = Facility.Name,
                Subtitle = Facility.ContactNumber,
                DefaultPinColor = Color.Blue,
                IsVisible = true
            };
            pin.Position = MapCenter;

            List<CalloutPin> pins = new List<CalloutPin>()
            {
                pin,
            };

            // Pins is replaced, not cleared and filled, so the map gets one change notification
            // carrying the single pin.
            Pins = new System.Collections.ObjectModel.ObservableCollection<CalloutPin>(pins);
        }
        public void LoadComments()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // Subscribing is what starts the request here; each value the observable emits
                // replaces the whole comment and image list. A failed request is reported, and the
                // next appearance loads the comments again.
                var observable = _dataService.GetCommentsAsync(Facility.Id.ToString());
                observable.Subscribe(x => RefreshComments(x), ex =>
                {
                    Crashes.TrackError(ex);
                    IsInit = false;
                });
            });
        }

        /// <summary>
        /// Rebuilds both lists from a full server result. Example: A has ImageId 0 and text "Hi"; B
        /// has ImageId 5 and text "pic"; C has ImageId 0, empty text and rating 4, posted by the
        /// current user. Comments becomes [A], the gallery becomes [B], and Rated, ShowImages and
        /// ShowComments all become true.
        /// </summary>
        public void RefreshComments(List<Comment> comments)
        {

            LoadingComments = true;

            try
            {
                // Rated is only raised, never cleared. An earlier true value therefore survives a
                // refresh that no longer has the user's rating.
                if (comments.Any(e => e.PostedByUserId == SheshaSettings.UserId && e.Rating > 0))
                    Rated = true;

                ShowComments = false;
                // Text comments are sorted oldest first by PostedDate. Entries with an image, and
                // rating-only entries with empty text, are left out.
                Comments = new ObservableRangeCollection<Comment>(comments.OrderBy(e => e.PostedDate)
                    .Where(e => e.ImageId == 0 && !string.IsNullOrEmpty(e.Text)));

                // This is a deferred query. It is enumerated once by ReplaceRange and again by
                // images.Any(), and each pass builds new GalleryImage objects.
                var images = comments.Where(e => e.ImageId != 0)
                    .Select(e => new GalleryImage()
                    {
                        Source = e.ImageId.ToImageUrl(),
                        Description = e.Text,
                        ImageUrlLarge = e.ImageId.ToImageUrl(512)
                    });

                // The collection is refilled in place instead of being replaced, so the Images
                // binding and any carousel holding this instance keep the same object.
                Images.ReplaceRange(images);
                ShowImages = images.Any();
                ShowComments = Comments.Any();
                RaisePropertyChanged(nameof(Comments));
            }
            finally
            {
                // The finally block resets the loading flag even if an exception is thrown, so a
                // busy indicator bound to LoadingComments cannot stay on.
                LoadingComments = false;
            }
        }

        /// <summary>
        /// Merges one newly posted comment without calling the server. It goes to the gallery when
        /// it has an ImageId or inline Base64 data, and to the text list otherwise. Invalid Base64
        /// makes Convert.FromBase64String throw FormatException, and nothing here catches it.
        /// </summary>
        private void AddCommentControls(Comment comment)
        {
            byte[] imageByteArray = null;

            if (!string.IsNullOrEmpty(comment.ImageBase64))
                imageByteArray = Convert.FromBase64String(comment.ImageBase64);

            if ((comment.ImageId != 0) || imageByteArray != null)
            {
                // A comment that has only inline image data and ImageId 0 shows those bytes.
                Images.Add(new GalleryImage()
                {
                    Source = comment.ImageId != 0 ? comment.ImageId.ToImageUrl() : ImageSource.FromStream(() => new System.IO.MemoryStream(imageByteArray)),
                    Description = comment.Text,
                    ImageUrlLarge = comment.ImageId.ToImageUrl(512)
                });

                ShowImages = true;
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(comment.Text))
                    Comments.Insert(0, comment);

                // Insert at 0 only puts the item in the list. The full re-sort by PostedDate,
                // oldest first, decides its final place, and it also builds a new collection that
                // raises Comments.
                Comments = new ObservableRangeCollection<Comment>(Comments.OrderBy(r => r.PostedDate).ToList());

                // Set even when the text was blank and nothing was inserted.
                ShowComments = true;
            }

            if (comment.Rating > 0)
                Rated = true;
        }

        /// <summary>
        /// PhotoService lets the user pick or take a photo. A null file returns without navigating,
        /// and otherwise its local path goes to the comment page as the preview.
        /// </summary>
        public async Task OnCameraTappedCommand()
        {
            var service = new PhotoService();
            MediaFile file = await service.ChooseOrTakePhotoAsync();

            if (file == null)
                return;

            await OpenCommentPage(file.Path);
        }

        /// <summary>
        /// Called with no path by CommentCommand and with a photo path by the camera command.
        /// ownerId is the facility id as a string, and previewImage is null when no photo was
        /// chosen.
        /// </summary>
        private async Task OpenCommentPage(string file = null)
        {
            var navparams = new NavigationParameters();
            navparams.Add("ownerType", 0);
            navparams.Add("ownerId", Facility.Id.ToString());
            navparams.Add("previewImage", file);
            await _navigationService.NavigateAsync("NewCommentPage", navparams);
        }

        private void OnNavigateToAddress()
        {
            // A missing latitude or longitude becomes 0.0. A facility without coordinates
            // therefore opens the maps app at 0,0.
            Facility.TrySafe(async x => await Xamarin.Essentials.Map.OpenAsync(x.Latitude ?? 0.00, x.Longitude ?? 0.00));
        }

        private void OnRateCommand()
        {
            // Only one rating per user is allowed, based on Rated from the loaded or newly added
            // comments.
            if (Rated)
                Acr.UserDialogs.UserDialogs.Instance.Alert("You have already rated the facility");
            else
                Device.BeginInvokeOnMainThread(async () =>
                {
                    try
                    {
                        var navparams = new NavigationParameters();
                        // The whole Station object is passed, not just its id.
                        navparams.Add("facility", Facility);
                        await _navigationService.NavigateAsync("RatingPage", navparams);
                    }
                    catch (Exception ex)
                    {
                        Crashes.TrackError(ex);
                    }
                });
        }

        /// <summary>
        /// A New navigation sets up the page from the "item" parameter. Any other mode, such as
        /// returning from NewCommentPage, looks only for a Comment parameter to merge.
        /// </summary>
        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            var mode = parameters.GetNavigationMode();
            if (mode == NavigationMode.New)
            {

                try
                {
                    // The cast throws if "item" is not a Station. That exception is caught below.
                    Facility = (Station)parameters["item"];
                    // Latitude.Value and Longitude.Value throw when a coordinate is null. The
                    // catch then leaves Facility set while the map, title and pin are not.
                    MapCenter = new Position(Facility.Latitude.Value, Facility.Longitude.Value);
                    MapPosition = MapCenter;
                    var pos = $"{Facility.ToString()}";
                    Console.WriteLine(pos);
                    Debug.WriteLine($"{Facility.ToString()}");
                    // Falls back to "Details" when the facility has no name.
                    Title = Facility.Name ?? "Details";
                // Must run after MapCenter is assigned, because the region and the pin both read
                // it.
                LoadingMapInfo();
                }
                catch (Exception e)
                {
                    e.Print();
                } 
            }
            else
            {
                // TryGetValue leaves comment null when the parameter is absent or not a Comment,
                // and nothing is merged in that case.
                parameters.TryGetValue<Comment>(MelriTix.Core.Constants.Data.NavigationParameters.Comment, out var comment);
                if (comment != null)
                    AddCommentControls(comment);
            }
        }
        #region equip - Lifecycle
        /// <summary>
        /// Comments load on the first appearance, and again after a failed load; later appearances
        /// rely on AddCommentControls to add new entries without another server request.
        /// </summary>
        public void OnAppearing()
        {
            if (!IsInit)
            {
                LoadComments();
                // The flag is set as soon as the load is queued, before the request finishes. A
                // second appearance while the load is still pending therefore does not start
                // another request.
                IsInit = true;
            }
        }

        public void OnDisappearing()
        {

        }
        #endregion
    }
}
