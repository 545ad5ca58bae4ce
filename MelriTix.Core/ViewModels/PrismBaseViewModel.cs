using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Essentials;

namespace MelriTix.Core.ViewModels
{
    /// <summary>
    /// Base of the page view models: the page's navigation service, the title and busy state, and
    /// the navigation calls Prism makes on the view model.
    /// </summary>
    public class PrismBaseViewModel : BindableBase, INavigatingAware, IDestructible
    {
        protected INavigationService _navigationService;

        private string _title;
        private bool _isBusy;

        public PrismBaseViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
        }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        /// <summary>
        /// Setting it also notifies IsNotBusy.
        /// </summary>
        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                if (SetProperty(ref _isBusy, value))
                {
                    RaisePropertyChanged(nameof(IsNotBusy));
                }
            }
        }

        public bool IsNotBusy => !IsBusy;

        /// <summary>
        /// True when the phone reports internet access, read at each call.
        /// </summary>
        public bool IsConnected => Connectivity.NetworkAccess == NetworkAccess.Internet;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            RaisePropertyChanged(propertyName);
        }

        public virtual void OnNavigatingTo(INavigationParameters parameters)
        {
        }

        public virtual void Destroy()
        {
        }

        /// <summary>
        /// Replaces the navigation service, for view models built outside navigation such as the
        /// tabs of a tabbed page.
        /// </summary>
        public void SetNavigationService(INavigationService navigationService)
        {
            _navigationService = navigationService;
        }

        public async Task NavigateBack()
        {
            await _navigationService.GoBackAsync();
        }

        /// <summary>
        /// Asks for the permission when it is not yet granted; true when it is granted in the end.
        /// </summary>
        public async Task<bool> CheckLocationPermissions(Permission permission)
        {
            var status = await CrossPermissions.Current.CheckPermissionStatusAsync(permission);
            if (status != PermissionStatus.Granted)
            {
                var results = await CrossPermissions.Current.RequestPermissionsAsync(permission);
                results.TryGetValue(permission, out status);
            }
            return status == PermissionStatus.Granted;
        }
    }
}
