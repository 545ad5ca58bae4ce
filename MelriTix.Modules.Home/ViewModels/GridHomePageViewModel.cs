/*
 * Backs the grid home page. The constructor copies the banner, caption, title and column settings
 * from the injected home module configuration. Each navigation to the page rebuilds the tile list:
 * configured tiles are joined with the Main-section menu items gathered from the modules, both are
 * filtered by whether a session token is stored, and the result replaces ConfiguredModules. A tile
 * tap either navigates or opens an external URI, and pull-to-refresh synchronises the modules
 * before rebuilding. Messaging subscriptions let other parts of the app trigger a rebuild or a
 * banner title update, and OnAppearing re-sends the tiles only after the first rebuild.
 */
using Acr.UserDialogs;
using MvvmHelpers;
using Prism.Commands;
using Prism.Navigation;
using MelriTix.Core.Enum;
using MelriTix.Core.Extensions;
using MelriTix.Core.Helpers;
using MelriTix.Core.Options;
using MelriTix.Core.ViewModels;
using MelriTix.Modules.Home.Options;
using System;
using System.Threading.Tasks;
using Unity;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using MelriTix.Modules.Home.Services;
using MelriTix.Core.Settings;
using Padding = MelriTix.Core.Helpers.Padding;
using System.Collections.Generic;
using MelriTix.Core.Services;
using System.Linq;
using MelriTix.Core.Models;
using FormsToolkit;
using Xamarin.Essentials;
using Prism.AppModel;

namespace MelriTix.Modules.Home.ViewModels
{
    public partial class GridHomePageViewModel : PrismBaseViewModel, INavigatingAware, IPageLifecycleAware
    {
        /// <summary>
        /// Read in the constructor and again on each tile rebuild, both for the tile list and for
        /// the banner title fallback.
        /// </summary>
        private readonly IHomeModuleConfiguration _options;
        /// <summary>
        /// Used to reach the modules through ExecuteModulesMethods and to resolve IHomeService when
        /// it is needed.
        /// </summary>
        private readonly IUnityContainer _container;


        public GridHomePageViewModel(
            IHomeModuleConfiguration options,
            IUnityContainer container,
            INavigationService navigationService)
            : base(navigationService)
        {
            _options = options;
            _container = container;
            // The async lambda is awaited inside the delegate, so executing the command returns
            // before the tap handling has finished.
            MenuItemTappedCommand = new DelegateCommand<MenuItemOptions>(async(x) => await OnMenuItemTappedCommand(x));
            BackgroundImageUrl = _options.BackgroundImage;
            BannerHeight = _options.BannerHeight;
            BannerImageUrl = _options.BannerImageUrl;
            ShowBannerImages = _options.ShowBannerImages;
            RefreshCommand = new DelegateCommand(OnRefreshCommand);
            // With banners shown, the icon grid gets a top margin of 20; without them it gets 80.
            // For example, ShowBannerImages false gives Thickness(0, 80, 0, 20). The bottom margin
            // is 20 either way.
            if (ShowBannerImages)
            {
                IconsGridMargin = new Thickness(0, 20, 0, 20);
            }
            else
            {
                IconsGridMargin = new Thickness(0, 80, 0, 20);
            }
            BannerDescription = _options.BannerDescription;
            CaptionDescription = _options.CaptionDescription;
            CaptionTitle = _options.CaptionTitle;
            MaxMenuColumns = _options.MaxMenuColumns;
            Title = _options.Title;
        }

        private async void OnRefreshCommand()
        {
            // IsRefreshing drives the pull-to-refresh spinner, so it is cleared in finally; an
            // exception from sync or the menu rebuild is printed rather than left unobserved in
            // this async void.
            IsRefreshing = true;
            try
            {
                // Synchronisation across the modules finishes before the rebuild starts, so the
                // menu items are read after it.
                await _container.ExecuteModulesMethods(x => x.Synchronise());
                await UpdateMenuItems();
            }
            catch (Exception e)
            {
                e.Print();
            }
            finally
            {
                IsRefreshing = false;
            }
        }

        public async Task CheckAppUpdates()
        {
            // IHomeService is resolved at call time rather than held in a field, and any exception
            // from the update check reaches the caller.
            var dataService = _container.Resolve<IHomeService>();
            await dataService.GetAppUpdate();
        }
        /// <summary>
        /// Set after the first tile rebuild has assigned ConfiguredModules. Until then OnAppearing
        /// does nothing, which keeps it from reading a null collection.
        /// </summary>
        private bool initialized;


        private string _bannerImageUrl;
        public string BannerImageUrl
        {
            get => _bannerImageUrl;
            set
            {
                // As in every setter here, an equal value returns early, so no change notification
                // is raised. Strings compare ordinally, so a change of case alone does notify.
                if (string.Equals(_bannerImageUrl, value, StringComparison.Ordinal)) return;

                _bannerImageUrl = value;
                OnPropertyChanged();
            }
        }

        private Thickness _IconsGridMargin;
        public Thickness IconsGridMargin
        {
            get => _IconsGridMargin;
            set
            {
                if (_IconsGridMargin == value) return;
                _IconsGridMargin = value;
                OnPropertyChanged();
            }
        }

        private int _bannerHeight;
        public int BannerHeight
        {
            get => _bannerHeight;
            set
            {
                if (_bannerHeight == value) return;
                _bannerHeight = value;
                OnPropertyChanged();
            }
        }



        private string _bannerTitle;
        public string BannerTitle
        {
            get => _bannerTitle;
            set
            {
                if (string.Equals(_bannerTitle, value, StringComparison.Ordinal)) return;

                _bannerTitle = value;
                OnPropertyChanged();
            }
        }

        private string _bannerDescription;
        public string BannerDescription
        {
            get => _bannerDescription;
            set
            {
                if (string.Equals(_bannerDescription, value, StringComparison.Ordinal)) return;

                _bannerDescription = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Defaults to false, but the constructor overwrites it from configuration before the
        /// margin choice reads it.
        /// </summary>
        private bool _showBannerImages = false;
        public bool ShowBannerImages
        {
            get => _showBannerImages;
            set
            {
                if (_showBannerImages == value) return;

                _showBannerImages = value;
                OnPropertyChanged();
            }
        }

        private string _backgroundImageUrl;
        public string BackgroundImageUrl
        {
            get => _backgroundImageUrl;
            set
            {
                if (string.Equals(_backgroundImageUrl, value, StringComparison.Ordinal)) return;

                _backgroundImageUrl = value;
                OnPropertyChanged();
            }
        }

        private string _captionTitle;
        public string CaptionTitle
        {
            get => _captionTitle;
            set
            {
                if (string.Equals(_captionTitle, value, StringComparison.Ordinal)) return;

                _captionTitle = value;
                OnPropertyChanged();
            }
        }

        private string _captionDescription;
        public string CaptionDescription
        {
            get => _captionDescription;
            set
            {
                if (string.Equals(_captionDescription, value, StringComparison.Ordinal)) return;

                _captionDescription = value;
                OnPropertyChanged();
            }
        }


        private int _maxMenuColumns;
        public int MaxMenuColumns
        {
            get => _maxMenuColumns;
            set
            {
                if (_maxMenuColumns == value) return;

                _maxMenuColumns = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Exposes the whole configuration for bindings that need settings not copied into
        /// properties of their own.
        /// </summary>
        public IHomeModuleConfiguration Options => _options;
      

        ObservableRangeCollection<MenuItemOptions> _configuredModules;


        public ObservableRangeCollection<MenuItemOptions> ConfiguredModules
        {
            get => _configuredModules;
            set
            {
                // Assigning the same instance raises no notification. UpdateMenuItems always
                // builds a new collection, so each rebuild notifies.
                if (Equals(_configuredModules, value))
                {
                    return;
                }

                _configuredModules = value;

                OnPropertyChanged();
            }
        }

        DelegateCommand _refreshCommand;


        public DelegateCommand RefreshCommand
        {
            get => _refreshCommand;
            set
            {
                if (Equals(_refreshCommand, value))
                {
                    return;
                }

                _refreshCommand = value;

                OnPropertyChanged();
            }
        }

        private bool _isRefreshing = false;


        public bool IsRefreshing
        {
            get => _isRefreshing;
            set
            {
                if (_isRefreshing == value) return;

                _isRefreshing = value;

                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Tile styling value exposed for binding; like the others, it notifies only when the value
        /// changes.
        /// </summary>
        Xamarin.Forms.Color _menuItemBackgroundColor;


        public Xamarin.Forms.Color MenuItemBackgroundColor
        {
            get => _menuItemBackgroundColor;
            set
            {
                if (_menuItemBackgroundColor == value) return;

                _menuItemBackgroundColor = value;

                OnPropertyChanged();
            }
        }

        double _menuItemStrokeWidth;

        public double MenuItemStrokeWidth
        {
            get => _menuItemStrokeWidth;
            set
            {
                if (_menuItemStrokeWidth == value) return;

                _menuItemStrokeWidth = value;

                OnPropertyChanged();
            }
        }

        double _menuItemCircleHeight;


        public double MenuItemCircleHeight
        {
            get => _menuItemCircleHeight;
            set
            {
                if (_menuItemCircleHeight == value) return;

                _menuItemCircleHeight = value;

                OnPropertyChanged();
            }
        }

        double _menuItemCornerRadius;

        public double MenuItemCornerRadius
        {
            get => _menuItemCornerRadius;
            set
            {
                if (_menuItemCornerRadius == value) return;

                _menuItemCornerRadius = value;

                OnPropertyChanged();
            }
        }

        double _menuItemTextSize;

        public double MenuItemTextSize
        {
            get => _menuItemTextSize;
            set
            {
                if (_menuItemTextSize == value) return;

                _menuItemTextSize = value;

                OnPropertyChanged();
            }
        }
        Xamarin.Forms.Color _fontIconColor;


        public Xamarin.Forms.Color FontIconColor
        {
            get => _fontIconColor;
            set
            {
                if (_fontIconColor == value) return;

                _fontIconColor = value;

                OnPropertyChanged();
            }
        }

        double _fontIconSize;

        public double FontIconSize
        {
            get => _fontIconSize;
            set
            {
                if (_fontIconSize == value) return;

                _fontIconSize = value;

                OnPropertyChanged();
            }
        }




        private DelegateCommand<MenuItemOptions> _menuItemTappedCommand;

        public DelegateCommand<MenuItemOptions> MenuItemTappedCommand
        {
            get => _menuItemTappedCommand;
            set
            {
                if (Equals(_menuItemTappedCommand, value))
                {
                    return;
                }

                _menuItemTappedCommand = value;

                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Shows the loading dialog, queues the navigation or URI launch on the main thread, then
        /// hides the dialog. BeginInvokeOnMainThread returns once the work is queued, so the
        /// finally block hides the dialog without waiting for the queued lambda to run.
        /// </summary>
        public async Task OnMenuItemTappedCommand(MenuItemOptions item)
        {
            try
            {
                UserDialogs.Instance.ShowLoading();
                Device.BeginInvokeOnMainThread(async () =>
               {
                   //navigate to featured drilldown page
                   if (item.IsFeaturedDrilldown)
                   {

                       // The featured object is passed under the key "item", for the target page
                       // to read when it is navigated to.
                       NavigationParameters navparams = new NavigationParameters();
                       navparams.Add("item", item.FeaturedDrilldownObject);
                       await _navigationService.NavigateAsync(item.DrillDownPage, navparams);
                   }
                   else
                   {
                       //open an external app
                       if (item.OpenExternalApp)
                       {

                           try
                           {
                               // A null or malformed ExternalAppUrl makes new Uri throw; the catch
                               // turns that into the alert instead of letting it leave the
                               // main-thread lambda.
                               Device.OpenUri(new Uri(item.ExternalAppUrl));
                           }
                           catch (Exception)
                           {
                               UserDialogs.Instance.Alert("Please ensure you have WhatsApp installed");
                           }
                       }//Normal drilldown
                       else
                       {

                           await _navigationService.NavigateAsync(item.DrillDownPage);
                       }
                   }
               });

            }
            catch (Exception e)
            {
                e.Print();
            }
            finally
            {
                UserDialogs.Instance.HideLoading();

            }
            return;

        }

        /// <summary>
        /// Asks the modules, through ExecuteModulesMethods, for their Main-section menu items and
        /// returns them as one list.
        /// </summary>
        private async Task<List<MenuItemOptions>> GetModuleSpecific()
        {
            return await _container.ExecuteModulesMethods(x => x.GetMenuItems(SidebarSectionType.Main));
        }


        public override async void OnNavigatingTo(INavigationParameters parameters)
        {
            // Another part of the app can send "reloadHomeLibrary" to rebuild the tiles. The
            // earlier subscription is dropped first, so one message rebuilds the tiles once.
            MessagingService.Current.Unsubscribe("reloadHomeLibrary");
            MessagingService.Current.Subscribe("reloadHomeLibrary", async (x) =>
            {
                await UpdateMenuItems();
            });
            // The tiles are built on each navigation to the page, and the location lookup starts
            // after that.
            await UpdateMenuItems();
            EnableGeolocator();
        }

        /// <summary>
        /// Configured tiles come first and module tiles are appended after them. With no token
        /// (null, empty or whitespace), a tile is kept only if ShowIfUnauthenticated or
        /// ShowOnlyForUnauthenticated is set. With a token, only ShowOnlyForUnauthenticated tiles
        /// are dropped. For example, a tile with both flags false appears only with a token, one
        /// with ShowOnlyForUnauthenticated appears only without a token, and one with only
        /// ShowIfUnauthenticated appears in both cases.
        /// </summary>
        private async Task UpdateMenuItems()
        {

            var tiles = new ObservableRangeCollection<MenuItemOptions>(_options.ConfiguredModules);
            var moduleTiles = await GetModuleSpecific();

            if (string.IsNullOrWhiteSpace(LorverelSettings.Token))
            {
                tiles = new ObservableRangeCollection<MenuItemOptions>(tiles.Where(r => r.ShowIfUnauthenticated || r.ShowOnlyForUnauthenticated));
                moduleTiles = moduleTiles.Where(r => r.ShowIfUnauthenticated || r.ShowOnlyForUnauthenticated).ToList();
            }

            else
            {

                moduleTiles = moduleTiles.Where(r => !r.ShowOnlyForUnauthenticated).ToList();
                tiles = new ObservableRangeCollection<MenuItemOptions>(tiles.Where(r => !r.ShowOnlyForUnauthenticated));
            }

            // The module tiles are appended in one range call, passing the Add action, after the
            // filtered configured tiles.
            tiles.AddRange(moduleTiles, System.Collections.Specialized.NotifyCollectionChangedAction.Add);

            ConfiguredModules = tiles;
            initialized = true;
            // A null or empty configured title falls back to "Welcome " plus DisplayName, so an
            // empty DisplayName yields "Welcome " with its trailing space.
            BannerTitle = string.IsNullOrEmpty(_options.BannerTitle) ? "Welcome " + LorverelSettings.DisplayName : _options.BannerTitle;
            // Subscribed anew on every rebuild, the earlier subscription dropped first; the handler
            // recomputes the title with the same rule when the employee details change.
            MessagingService.Current.Unsubscribe<Employee>("updateBannerTitle");
            MessagingService.Current.Subscribe<Employee>("updateBannerTitle", (r, employee) =>
            {
                BannerTitle = string.IsNullOrEmpty(_options.BannerTitle) ? "Welcome " + LorverelSettings.DisplayName : _options.BannerTitle;
            });


        }

        /// <summary>
        /// Starts MyLocation without awaiting it, so OnNavigatingTo returns without waiting for it
        /// to finish.
        /// </summary>
        public void EnableGeolocator()
        {
            MyLocation().ConfigureAwait(false);

        }

        /// <summary>
        /// Reverse-geocodes the position into address lines and stores the first line in
        /// LorverelSettings.UserLocationName. It only does so when the device reports internet
        /// access; otherwise nothing happens. An empty result makes First throw, which the catch
        /// prints, and an empty first line is skipped; in both cases the stored name stays as it
        /// was.
        /// </summary>
        public static async Task MyLocationText(Xamarin.Forms.Maps.Position position)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)

                try
                {

                    var geo = new Geocoder();

                    var addresses = await geo.GetAddressesForPositionAsync(position);
                    
                    // The result is reused if it is already a list; otherwise it is materialised
                    // once before First reads it.
                    var addressList = addresses as IList<string> ?? addresses.ToList();
                    var addr = addressList.First();

                    if (!string.IsNullOrEmpty(addr))
                    {

                        LorverelSettings.UserLocationName = addr;
                        
                    }

                }
                catch (Exception e)
                {
                    e.Print();
                }
        }

        /// <summary>
        /// On each return to the page after the first rebuild, every tile is replaced by a copy
        /// made with the MenuItemOptions copy constructor. ReplaceRange swaps the copies in, so the
        /// bound grid receives the items again as new objects.
        /// </summary>
        public void OnAppearing()
        {
            if (initialized)
            {
                var copies = new List<MenuItemOptions>(this.ConfiguredModules.Select(menu => new MenuItemOptions(menu)));
                ConfiguredModules.ReplaceRange(copies);
            }
        }

        public void OnDisappearing()
        {
        }
    }
}
