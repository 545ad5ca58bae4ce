/*
 * Drives a page that lists the library contents under one parent id and lets the user open, search
 * and refresh them. On forward navigation, OnNavigatingTo reads the id and title from the
 * parameters, stores them, and loads the contents. Pull-to-refresh reloads the same id, and a
 * search reuses it to scope the query. Loading and searching turn each LibraryContent into a
 * MenuItemOptions in the same way, giving it a title, a single-character icon and a drill-down
 * page. Tapping an entry navigates to that page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Prism.Commands;
using Prism.Navigation;
using MelriTix.Core.Options;
using MelriTix.Core.ViewModels;
using MelriTix.Modules.Libraries.Models;
using MelriTix.Modules.Libraries.Options;
using MelriTix.Modules.Libraries.Services;
using Unity;
using Xamarin.Forms;
using Microsoft.AppCenter.Crashes;
using MelriTix.Core.Extensions;
using MelriTix.Modules.Libraries.Helpers;

namespace MelriTix.Modules.Libraries.ViewModels
{
    public class FolderListPageViewModel : ListItemPickerViewModel<MenuItemOptions>, INavigatingAware
    {
        private readonly IUnityContainer _unityContainer;
        private readonly ILibraryService _service;
        private readonly ILibraryModuleConfiguration _configuration;

        /// <summary>
        /// The base view model receives the folder page settings from the injected configuration,
        /// while the service and _configuration are resolved from the container.
        /// </summary>
        public FolderListPageViewModel(ILibraryModuleConfiguration configuration,
            INavigationService navigationService, IUnityContainer unityContainer) : base(
            configuration.LibraryFolderPage, navigationService)
        {
            _unityContainer = unityContainer;
            _service = _unityContainer.Resolve<ILibraryService>();
            _configuration = _unityContainer.Resolve<ILibraryModuleConfiguration>();
            PullingCurrentCommand = new DelegateCommand(OnPullingCurrentCommand);
        }

        /// <summary>
        /// Reloads with the stored Id and keeps IsRefreshing true for the whole await, so the pull
        /// indicator stays visible until the new list is in place.
        /// </summary>
        private async void OnPullingCurrentCommand()
        {
            IsRefreshing = true;
            await RefreshItems(Id);
            IsRefreshing = false;
        }

        private DelegateCommand pullingCurrentCommand;
        public DelegateCommand PullingCurrentCommand
        {
            get => pullingCurrentCommand;
            set
            {
                if (Equals(pullingCurrentCommand, value)) return;
                pullingCurrentCommand = value;
                OnPropertyChanged();
            }
        }

        private bool isRefreshing;
        public bool IsRefreshing
        {
            get => isRefreshing;
            set
            {
                if (isRefreshing == value) return;
                isRefreshing = value;
                OnPropertyChanged();
            }
        }

        private string id;
        public string Id
        {
            get => id;
            set
            {
                // Ordinal comparison, so only an exact change raises a notification.
                if (string.Equals(id, value, StringComparison.Ordinal)) return;
                id = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// An override of the base tap handler that forwards to the awaitable version, which also
        /// lets other code await the same navigation.
        /// </summary>
        public override async void OnItemTappedCommand(MenuItemOptions item)
        {
            await OnMenuItemTappedCommand(item);
        }

        /// <summary>
        /// Shows the loading overlay, navigates to the item's DrillDownPage and prints any
        /// exception through the Print extension; the finally block hides the overlay on both
        /// success and failure.
        /// </summary>
        public async Task OnMenuItemTappedCommand(MenuItemOptions item)
        {
            try
            {
                UserDialogs.Instance.ShowLoading();
                await _navigationService.NavigateAsync(item.DrillDownPage);
            }
            catch (Exception e)
            {
                e.Print();
            }
            finally
            {
                UserDialogs.Instance.HideLoading();
            }
        }

        /// <summary>
        /// Searches only within the current Id, maps the results the same way RefreshItems does,
        /// and passes them to the base class's UpdateList.
        /// </summary>
        public override async void HandleSearch(string query)
        {
            List<LibraryContent> list = await _service.SearchAsync(query, Id);
            List<MenuItemOptions> menuItems = list
                .Select((LibraryContent item) =>
                {
                    char.TryParse(string.IsNullOrEmpty(item.Icon) ? $"{LibraryHelper.GetDefaultIcon(item)}" : Regex.Unescape(item.Icon), out char icon);
                    // The configured DefaultMenuItemOptions go to the constructor, and Title, Icon
                    // and DrillDownPage are then set for each item.
                    return new MenuItemOptions(_configuration.DefaultMenuItemOptions)
                    {
                        Title = item.Name,
                        Icon = icon,
                        DrillDownPage = LibraryHelper.GetPageUrl(item)
                    };
                })
                .ToList();
            UpdateList(menuItems);
        }



        public override async void OnNavigatingTo(INavigationParameters parameters)
        {
            // Coming back from a page opened here keeps what is shown.
            if (parameters.GetNavigationMode() == NavigationMode.Back) return;
            // A missing key leaves the out value null, so the page then loads with a null id and a
            // null title.
            parameters.TryGetValue("id", out string id);
            parameters.TryGetValue("title", out string title);
            Title = title;
            Id = id;
            // Id is set before loading, so a later refresh or search uses the same parent.
            await RefreshItems(id);
        }

        /// <summary>
        /// Fetches every content item under the given id and maps each one into a menu entry.
        /// </summary>
        private async Task RefreshItems(string id)
        {
            IEnumerable<LibraryContent> contents = await _service.GetAllLibraryContentAsync(id);
            List<MenuItemOptions> menuItems = contents
                .Select(item =>
                {
                    char.TryParse(string.IsNullOrEmpty(item.Icon) ? $"{LibraryHelper.GetDefaultIcon(item)}" : Regex.Unescape(item.Icon), out char icon);
                    return new MenuItemOptions(_configuration.DefaultMenuItemOptions)
                    {
                        Title = item.Name,
                        Icon = icon,
                        DrillDownPage = LibraryHelper.GetPageUrl(item)
                    };
                })
                .ToList();
            // Replaces ListItems with a new collection instead of changing the existing one.
            ListItems = new MvvmHelpers.ObservableRangeCollection<MenuItemOptions>(menuItems);
        }
    }
}
