/*
 * Builds a grid of menu entries for the contents of one library and navigates when an entry is
 * tapped. On forward navigation it reads the id and title, fetches the contents through
 * ILibraryService, and maps each item to a MenuItemOptions. Each option is built from the
 * configured defaults, with the item's name, a one-character icon glyph and its drill-down page
 * URL. A tap shows a loading dialog, navigates, prints any exception, and hides the dialog in
 * every case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using MelriTix.Modules.Libraries.Models;
using MelriTix.Modules.Libraries.Options;
using MelriTix.Modules.Libraries.Services;
using MvvmHelpers;
using Prism.Commands;
using Prism.Navigation;
using MelriTix.Core.Extensions;
using MelriTix.Core.Models;
using MelriTix.Core.Options;
using MelriTix.Core.ViewModels;
using Unity;
using Xamarin.Forms;
using MelriTix.Modules.Libraries.Helpers;

namespace MelriTix.Modules.Libraries.ViewModels
{
    public class SubMenuPageViewModel : PrismBaseViewModel, INavigatingAware
    {
        /// <summary>
        /// The service and module configuration are resolved once, in the constructor, and are
        /// reused for every navigation.
        /// </summary>
        private readonly IUnityContainer _unityContainer;
        private readonly ILibraryService _service;
        private readonly ILibraryModuleConfiguration _configuration;
        
        public SubMenuPageViewModel(INavigationService navigationService, IUnityContainer unityContainer) : base(navigationService)
        {
            _unityContainer = unityContainer;
            _service = unityContainer.Resolve<ILibraryService>();
            _configuration = unityContainer.Resolve<ILibraryModuleConfiguration>();
            // The lambda awaits the Task-returning handler, whose own try/catch deals with
            // navigation errors.
            MenuItemTappedCommand = new DelegateCommand<MenuItemOptions>(
                        async x => await OnMenuItemTappedCommand(x));

            // Thickness(left, top, right, bottom): 60 above the icon grid, 20 below it, and none
            // at the sides.
            IconsGridMargin = new Thickness(0, 60, 0, 20);
            MaxMenuColumns = 3;
            
        }

        private Thickness _iconsGridMargin;
        public Thickness IconsGridMargin {
            get => _iconsGridMargin;
            set
            {
                if (_iconsGridMargin == value) return;
                _iconsGridMargin = value;
                OnPropertyChanged(nameof(IconsGridMargin));
            }        
        }

        private int _maxMenuColumns;
        public int MaxMenuColumns { 
            get => _maxMenuColumns;
            set 
            {
                if (_maxMenuColumns == value) return;
                _maxMenuColumns = value;
                OnPropertyChanged(nameof(MaxMenuColumns));
            }        
        }

        
        /// <summary>
        /// Replaced with a new collection on each forward navigation, never edited in place.
        /// </summary>
        private ObservableRangeCollection<MenuItemOptions> _list;
        public ObservableRangeCollection<MenuItemOptions> List {
            get => _list;
            set {
                if (Equals(_list, value)) return;
                _list = value;
                OnPropertyChanged(nameof(List));
            }
        }

        private DelegateCommand<MenuItemOptions> _menuItemTappedCommand;
        public DelegateCommand<MenuItemOptions> MenuItemTappedCommand {
            get => _menuItemTappedCommand;
            set {
                if (Equals(_menuItemTappedCommand, value)) return;
                _menuItemTappedCommand = value;
                OnPropertyChanged(nameof(MenuItemTappedCommand));
            }
        }

        /// <summary>
        /// Because the exception is printed and not rethrown, a failed navigation leaves the user
        /// on this page. The finally block still hides the loading dialog.
        /// </summary>
        public async Task OnMenuItemTappedCommand(MenuItemOptions item)
        {   
            try
            {
                UserDialogs.Instance.ShowLoading();

                await _navigationService.NavigateAsync(item.DrillDownPage);
            } 
            catch (Exception ex)
            {
                ex.Print();
            } 
            finally 
            {
                UserDialogs.Instance.HideLoading();
            }
        }
        public async override void OnNavigatingTo(INavigationParameters parameters)
        {
            // Coming back from a page opened here keeps what is shown.
            if (parameters.GetNavigationMode() == NavigationMode.Back) return;
            // A missing key leaves id or title null. The title is set before the fetch is awaited,
            // so the header appears before the menu does.
            parameters.TryGetValue("id", out string id);
            parameters.TryGetValue("title", out string title);
            
		    Title = title;

            var contents = await _service.GetAllLibraryContentAsync(id);
            // An empty or null Icon falls back to the helper's default, converted to a string.
            // Otherwise Regex.Unescape turns escape text into characters; for example, a
            // backslash, "u0041" becomes "A". char.TryParse succeeds only for exactly one
            // character, so any longer or empty result gives the glyph '\0'.
            var menuItems = contents
                .Select((LibraryContent item) => {  char.TryParse(string.IsNullOrEmpty(item.Icon) ? $"{LibraryHelper.GetDefaultIcon(item)}" : System.Text.RegularExpressions.Regex.Unescape(item.Icon), out char iconglyph);  return new MenuItemOptions(_configuration.DefaultMenuItemOptions) {Title = item.Name, Icon = iconglyph, DrillDownPage = item.GetPageUrl()}; }).ToList();

            // Assigning a new collection raises the List change once, so the grid rebinds to the
            // full set of entries.
            List = new ObservableRangeCollection<MenuItemOptions>(menuItems);


	    }

    }

}
