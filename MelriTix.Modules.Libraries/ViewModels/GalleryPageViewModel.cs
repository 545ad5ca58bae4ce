/*
 * Drives a gallery page: it holds the page's images, lets the user pick or take a photo and then
 * opens an add-image page with it, and opens a detail view when an image is selected. The
 * constructor wires both commands and resolves the library service from the Unity container, which
 * the selection handler's detailed branch relies on. A chosen photo's path is stored in MediaPath
 * and PhotoSource before navigating with that path, the file, the current user id and FolderId.
 * Selection reads Options.GalleryDetailViewType to choose between a carousel over the whole list
 * and a detailed page fed by the library service.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;
using Prism.Commands;
using Prism.Navigation;
using NavigationParameters = Prism.Navigation.NavigationParameters;
using MelriTix.Core.Models;
using MelriTix.Core.Services;
using MelriTix.Core.Settings;
using MelriTix.Core.ViewModels;
using MelriTix.Modules.Libraries.Options;
using MelriTix.Modules.Libraries.Services;
using Unity;
using Xamarin.Forms;

namespace MelriTix.Modules.Libraries.ViewModels
{
    public class GalleryPageViewModel : PrismBaseViewModel
    {
        private string _folderId;
        private string _mediaPath;
        private string _photoSource;
        private DelegateCommand _addPhotoCommand;
        private int? _tabNumber;
        private INavigationService _navigationServiceField;
        private ObservableCollection<GalleryImage> _galleryImageList;
        private IUnityContainer _unityContainerField;
        private ILibraryModuleConfiguration _optionsField;
        private ILibraryService _libraryServiceField;

        public string FolderId
        {
            get { return _folderId; }
            set
            {
                // Returning early on an equal value stops a PropertyChanged event when nothing
                // changed; the other setters here follow the same pattern.
                if (string.Equals(_folderId, value)) return;
                _folderId = value;
                OnPropertyChanged();
            }
        }

        public string MediaPath
        {
            get { return _mediaPath; }
            set
            {
                if (string.Equals(_mediaPath, value)) return;
                _mediaPath = value;
                OnPropertyChanged();
            }
        }

        public string PhotoSource
        {
            get { return _photoSource; }
            set
            {
                if (string.Equals(_photoSource, value)) return;
                _photoSource = value;
                OnPropertyChanged();
            }
        }

        public DelegateCommand AddPhotoCommand
        {
            get { return _addPhotoCommand; }
            set
            {
                if (Equals(_addPhotoCommand, value)) return;
                _addPhotoCommand = value;
                OnPropertyChanged();
            }
        }

        public int? TabNumber
        {
            get { return _tabNumber; }
            set
            {
                if (Equals(_tabNumber, value)) return;
                _tabNumber = value;
                OnPropertyChanged();
            }
        }

        public INavigationService NavigationService
        {
            get { return _navigationServiceField; }
            set
            {
                if (Equals(_navigationServiceField, value)) return;
                _navigationServiceField = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Get-only, so the constructor is the only place it can be assigned.
        /// </summary>
        public DelegateCommand<GalleryImage> SelectedItemCommand { get; }

        public ObservableCollection<GalleryImage> GalleryImageList
        {
            get { return _galleryImageList; }
            set
            {
                if (Equals(_galleryImageList, value)) return;
                _galleryImageList = value;
                OnPropertyChanged();
            }
        }

        private IUnityContainer _unityContainer
        {
            get { return _unityContainerField; }
            set
            {
                if (Equals(_unityContainerField, value)) return;
                _unityContainerField = value;
                OnPropertyChanged();
            }
        }

        private ILibraryModuleConfiguration Options
        {
            get { return _optionsField; }
            set
            {
                if (Equals(_optionsField, value)) return;
                _optionsField = value;
                OnPropertyChanged();
            }
        }

        private ILibraryService _libraryService
        {
            get { return _libraryServiceField; }
            set
            {
                if (Equals(_libraryServiceField, value)) return;
                _libraryServiceField = value;
                OnPropertyChanged();
            }
        }

        public GalleryPageViewModel(
            ILibraryModuleConfiguration options,
            INavigationService navigationService, IUnityContainer unityContainer) : base(navigationService)
        {
            _unityContainer = unityContainer;
            SelectedItemCommand = new DelegateCommand<GalleryImage>(OnSelectedItemCommand);
            GalleryImageList = new ObservableCollection<GalleryImage>();
            NavigationService = navigationService;
            Options = options;

            AddPhotoCommand = new DelegateCommand(OnAddPhotoCommand);
            // The container is read through _unityContainer, so it must be assigned, as it is at
            // the top of the constructor, before this resolve runs.
            _libraryService = _unityContainer.Resolve<ILibraryService>();
        }

        /// <summary>
        /// A null result from the photo service leaves MediaPath and PhotoSource unchanged and does
        /// not navigate.
        /// </summary>
        private async void OnAddPhotoCommand()
        {
            var service = new PhotoService();
            var file = await service.ChooseOrTakePhotoAsync();
            if (file != null)
            {
                MediaPath = file.Path;
                PhotoSource = MediaPath;
                // The navigation Task is not awaited, so this handler ends before
                // GalleryAddImagePage is shown.
                OpenCommentPage(MediaPath, file);
            }
        }

        async private void OnSelectedItemCommand(GalleryImage image)
        {
            // The navigation is queued on the UI thread, and the command handler returns before it
            // runs.
            Device.BeginInvokeOnMainThread(async () =>
            {
                var navparams = new NavigationParameters();

                // The carousel gets the whole list plus the selected id, so it can start on that
                // image.
                if (Options.GalleryDetailViewType == GalleryDetailViewType.FullIMage)
                {
                    navparams.Add("images", GalleryImageList);
                    navparams.Add("id", image.ImageId);
                    await _navigationService.NavigateAsync("PelrivikImageCarouselPage", navparams);
                }
                else
                {
                    // Loads every content item in the image's folder, then passes on only the one
                    // whose Id equals the image's OwnerId; FirstOrDefault passes null when none
                    // match.
                    var images = await _libraryService.GetAllLibraryContentAsync(image.folderId);
                    // An empty folder result means no navigation happens at all.
                    if (images.Count() > 0)
                    {
                        navparams.Add("libraryContent", images.Where(r => r.Id == image.OwnerId).FirstOrDefault());
                        await _navigationService.NavigateAsync("GalleryImageDetailedPage", navparams);
                    }
                }
            });
        }

        /// <summary>
        /// Sends owner type 0 with the current user's id as owner, plus whatever FolderId holds at
        /// this moment, which may be null.
        /// </summary>
        private async Task OpenCommentPage(string imagePath, MediaFile file)
        {
            var navparams = new NavigationParameters
            {
                {"ownerType", 0},
                {"ownerId", SheshaSettings.UserId.ToString()},
                {"folderId",FolderId},
                {"previewImage", imagePath},
                {"file",file }
            };
            await _navigationService.NavigateAsync("GalleryAddImagePage", navparams);
        }
    }
}
