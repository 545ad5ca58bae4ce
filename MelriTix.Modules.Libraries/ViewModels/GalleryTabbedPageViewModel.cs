/*
 * Keeps the navigation service for a tabbed gallery page and exposes it as a property that raises
 * change notification when it is replaced.
 */
using Prism.Navigation;
using MelriTix.Core.ViewModels;

namespace MelriTix.Modules.Libraries.ViewModels
{
    public class GalleryTabbedPageViewModel : PrismBaseViewModel
    {
        private INavigationService _navigationService;
        public INavigationService NavigationService
        {
            get { return _navigationService; }
            set
            {
                if (Equals(_navigationService, value)) return;
                _navigationService = value;
                OnPropertyChanged();
            }
        }



        public GalleryTabbedPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            // The same service goes to the base class and to this property.
            NavigationService = navigationService;
        }
    }
}
