/*
 * Builds the side menu and footer menu from the module configuration and turns menu taps into
 * navigation. The constructor resolves the configuration and reads the user's name and email from
 * the settings. OnNavigatingTo fills both lists, keeping only the items that match whether a token
 * is present, and then sets the initialized flag. ReloadMasterDetail needs that flag before it
 * does anything. NavigateCommand sends each tapped item to OnNavigateCommandExecuted, which does
 * its work on the main thread.
 */
using Acr.UserDialogs;
using MvvmHelpers;
using Prism.Commands;
using Prism.Navigation;
using MelriTix.Core.Options;
using MelriTix.Core.Settings;
using MelriTix.Core.ViewModels;
using MelriTix.Modules.Home.Options;
using System;
using System.Linq;
using System.Threading.Tasks;
using Unity;
using Xamarin.Forms;

namespace MelriTix.Modules.Home.ViewModels
{
    public class LorverelAppMasterDetailPageViewModel : PrismBaseViewModel, IDestructible, INavigatingAware
    {
        private readonly IUnityContainer _unityContainer;
        private readonly IHomeModuleConfiguration _configuration;
        private bool initialized = false;

        public LorverelAppMasterDetailPageViewModel(INavigationService navigationService, IUnityContainer unityContainer) : base(navigationService)
        {
            _unityContainer = unityContainer;
            // The configuration is resolved once here, and OnNavigatingTo reads its menu lists
            // every time it runs.
            _configuration = _unityContainer.Resolve<IHomeModuleConfiguration>();

            // The command awaits the handler inside an async lambda, so Execute returns before the
            // handler's work is done.
            NavigateCommand = new DelegateCommand<MenuItemOptions>(async (x) => await OnNavigateCommandExecuted(x));

            MenuItems = new ObservableRangeCollection<MenuItemOptions>();
            FooterMenuItems = new ObservableRangeCollection<MenuItemOptions>();
            // If GetUserInfo returns null, the null-conditional access leaves FullName and
            // UserEmail null instead of throwing.
            FullName = SheshaSettings.GetUserInfo()?.FullName;
            UserEmail = SheshaSettings.GetUserInfo()?.Email;
        }

        private ObservableRangeCollection<MenuItemOptions> _menuItems;
        public ObservableRangeCollection<MenuItemOptions> MenuItems
        {
            get => _menuItems;
            set
            {
                // Equals compares collection instances here, so PropertyChanged is raised only
                // when a different collection object is assigned.
                if (Equals(_menuItems, value))
                    return;

                _menuItems = value;
                OnPropertyChanged();
            }
        }

        private string _fullName;
        public string FullName
        {
            get => _fullName;
            set
            {
                // The comparison is ordinal, so a change that differs only in case still raises
                // PropertyChanged; null assigned over null raises nothing.
                if (string.Equals(_fullName, value, StringComparison.Ordinal))
                    return;

                _fullName = value;
                OnPropertyChanged();
            }
        }

        private string _userEmail;
        public string UserEmail
        {
            get => _userEmail;
            set
            {
                if (string.Equals(_userEmail, value, StringComparison.Ordinal))
                    return;

                _userEmail = value;
                OnPropertyChanged();
            }
        }

        private ObservableRangeCollection<MenuItemOptions> _footerMenuItems;
        public ObservableRangeCollection<MenuItemOptions> FooterMenuItems
        {
            get => _footerMenuItems;
            set
            {
                if (Equals(_footerMenuItems, value))
                    return;

                _footerMenuItems = value;
                OnPropertyChanged();
            }
        }

        private MenuItemOptions _selectedMenu;
        public MenuItemOptions SelectedMenu
        {
            get => _selectedMenu;
            set
            {
                if (Equals(_selectedMenu, value))
                    return;

                _selectedMenu = value;
                OnPropertyChanged();
            }
        }

        public DelegateCommand<MenuItemOptions> NavigateCommand { get; }

        public void ReloadMasterDetail()
        {
            // The flag stays false until OnNavigatingTo has run, so a reload before then leaves
            // everything as it is.
            if (initialized)
            {
                // Each item is copied with the MenuItemOptions copy constructor and placed in a
                // new collection, which raises PropertyChanged for MenuItems. The filtered set
                // stays the same, and FooterMenuItems is not rebuilt.
                var copies = MenuItems.Select(menu => new MenuItemOptions(menu)).ToList();
                MenuItems = new ObservableRangeCollection<MenuItemOptions>(copies);
                FullName = SheshaSettings.GetUserInfo()?.FullName;
                UserEmail = SheshaSettings.GetUserInfo()?.Email;
            }
        }

        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);
            // Both lists are rebuilt from the configuration each time, so filtering from a
            // previous visit is dropped.
            MenuItems = new ObservableRangeCollection<MenuItemOptions>(_configuration.SideMenuOptions);
            FooterMenuItems = new ObservableRangeCollection<MenuItemOptions>(_configuration.SideMenuFooterOptions);

            // A token that is null, empty or whitespace counts as signed out. An item with only
            // ShowOnlyForUnauthenticated set appears when signed out and is hidden when signed in.
            // An item with neither flag set is hidden when signed out and shown when signed in.
            if (string.IsNullOrWhiteSpace(SheshaSettings.Token))
            {
                FooterMenuItems = new ObservableRangeCollection<MenuItemOptions>(FooterMenuItems.Where(r => r.ShowIfUnauthenticated || r.ShowOnlyForUnauthenticated));
                MenuItems = new ObservableRangeCollection<MenuItemOptions>(MenuItems.Where(r => r.ShowIfUnauthenticated || r.ShowOnlyForUnauthenticated));
            }
            else
            {
                MenuItems = new ObservableRangeCollection<MenuItemOptions>(MenuItems.Where(r => !r.ShowOnlyForUnauthenticated));
                FooterMenuItems = new ObservableRangeCollection<MenuItemOptions>(FooterMenuItems.Where(r => !r.ShowOnlyForUnauthenticated));
            }

            initialized = true;
        }

        private async Task OnNavigateCommandExecuted(MenuItemOptions item)
        {
            try
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // A group item only flips IsExpanded and never navigates.
                    if (item.IsGroup)
                    {
                        item.IsExpanded = !item.IsExpanded;
                        return;
                    }

                    // Items with a blank DrillDownPage do nothing, and this includes external-app
                    // items, because that branch is nested inside this check.
                    if (!string.IsNullOrWhiteSpace(item.DrillDownPage))
                    {
                        // ToLower makes the match case-insensitive, so "Logout" and "LOGOUT" both
                        // sign out.
                        if (item.Title.ToLower().Equals("logout"))
                        {
                            // Sign-out is posted as a second main-thread action, so clearing the
                            // token and the absolute navigation run after the current action ends.
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                // With the token cleared, the next OnNavigatingTo shows only the
                                // items meant for signed-out users.
                                SheshaSettings.Token = string.Empty;
                                // The leading slash makes this an absolute Prism navigation, which
                                // resets the navigation stack.
                                await _navigationService.NavigateAsync($"/{item.DrillDownPage}");
                            });
                            return;
                        }

                        if (item.IsFeaturedDrilldown)
                        {
                            // The destination page gets FeaturedDrilldownObject under the key
                            // "item".
                            var navParams = new NavigationParameters { { "item", item.FeaturedDrilldownObject } };
                            await _navigationService.NavigateAsync(item.DrillDownPage, navParams);
                            return;
                        }

                        if (item.OpenExternalApp)
                        {
                            try
                            {
                                // The Uri constructor throws on a null or malformed
                                // ExternalAppUrl, and the catch below then shows the alert.
                                Device.OpenUri(new System.Uri(item.ExternalAppUrl));
                            }
                            catch (Exception ex)
                            {
                                UserDialogs.Instance.Alert("Please ensure you have WhatsApp installed", null, null);
                            }
                        }
                        else
                        {
                            await _navigationService.NavigateAsync(item.DrillDownPage);
                        }
                    }

                });
            }
            catch (Exception e)
            {
            }
            finally
            {
                // This runs as soon as the action has been queued to the main thread, not after
                // the navigation it starts has finished.
                UserDialogs.Instance.HideLoading();
            }
        }

    }
}
