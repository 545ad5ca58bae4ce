/*
 * Keeps a library service resolved from the Unity container when the view model is built; both
 * navigation callbacks are empty, so arriving at or leaving the page changes no state.
 */
using Prism.AppModel;
using Prism.Navigation;
using MelriTix.Core.Models;
using MelriTix.Core.ViewModels;
using Unity;
using MelriTix.Modules.Libraries.Services;

namespace MelriTix.Modules.Libraries.ViewModels
{
    public class AudioPageViewModel : PrismBaseViewModel, INavigationAware
    {
        public AudioPageViewModel(INavigationService navigationService, IUnityContainer unityContainer) :base(navigationService)
        {
            _libraryService = unityContainer.Resolve<ILibraryService>();
        }

        private ILibraryService libraryService;
        /// <summary>
        /// A private property rather than a plain field, so assigning a different service also
        /// raises a property-changed notification.
        /// </summary>
        private ILibraryService _libraryService
        {
            get => libraryService;
            set
            {
                if (Equals(libraryService, value)) return;
                libraryService = value;
                OnPropertyChanged();
            }
        }
   
        public void OnNavigatedFrom(INavigationParameters parameters)
        {

        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            
        }
    }
}
