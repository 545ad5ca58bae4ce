/*
 * Holds a gallery of Social items. When one is selected, it navigates to "SocialDetailsPage" with
 * the whole gallery plus the selected item's id, title, comment and like counts, comments and
 * posted date. The navigation is queued onto the main thread with Device.BeginInvokeOnMainThread.
 */
using System;
using System.Collections.Generic;
using Akavache;
using FormsToolkit;
using MelriTix.Modules.Libraries.Models;
using Prism.Commands;
using Prism.Navigation;
using MelriTix.Core.ViewModels;
using Unity;
using Xamarin.Forms;

namespace MelriTix.Modules.Libraries.ViewModels
{
    public class SocialListPageViewModel : PrismBaseViewModel, INavigatingAware
    {

        #region Fields

        /// <summary>
        /// Sent as the "images" parameter, so the detail page receives whatever list is assigned
        /// here at the moment of selection.
        /// </summary>
        private IList<Social> _galleryImageList;
        #endregion

        #region Properties

        public DelegateCommand<Social> SelectedItemCommand { get; }

        public IList<Social> GalleryImageList
        {
            get => _galleryImageList;
            set
            {
                if (Equals(_galleryImageList, value)) return;
                _galleryImageList = value;
                OnPropertyChanged(nameof(GalleryImageList));
            }
        }
        /// <summary>
        /// A private property, set once in the constructor from the injected container.
        /// </summary>
        private IUnityContainer _container;
        private IUnityContainer _unityContainer
        {
            get => _container;
            set
            {
                if (Equals(_container, value)) return;
                _container = value;
                OnPropertyChanged(nameof(_unityContainer));
            }
        }

        private IList<Social> _socialImgage;
        public IList<Social> SocialImgage
        {
            get => _socialImgage;
            set
            {
                if (Equals(_socialImgage, value)) return;
                _socialImgage = value;
                OnPropertyChanged(nameof(SocialImgage));
            }
        }

        #endregion

        #region Constructors

        public SocialListPageViewModel(INavigationService navigationService, IUnityContainer unityContainer) : base(navigationService)
        {
            _unityContainer = unityContainer;
            SelectedItemCommand = new DelegateCommand<Social>(OnSelectedItemCommand);
        }
        #endregion
        #region Lifecycle


        /// <summary>
        /// The method itself awaits nothing. It queues the navigation on the main thread and
        /// returns before the navigation runs.
        /// </summary>
        private async void OnSelectedItemCommand(Social image)
        { 
            Device.BeginInvokeOnMainThread( async () =>
            {
                // The parameter keys here must match the ones the destination page reads. For
                // example, "datePosted" carries image.DatePosted.
                NavigationParameters navparams = new NavigationParameters
                {
                    { "images", GalleryImageList },
                    { "id", image.ImageId },
                    { "title", image.Title },
                    { "CommentCount", image.PostCommentCount },
                    { "Comments", image.Comments },
                    { "datePosted", image.DatePosted },
                    { "LikesCount", image.PostLikeCount }
                };

                await _navigationService.NavigateAsync("SocialDetailsPage", navparams);
            });

        }
        #endregion


    }
}
