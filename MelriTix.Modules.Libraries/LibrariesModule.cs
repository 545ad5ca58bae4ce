/*
 * Connects the library feature to the Prism and Unity app: it registers one shared library service
 * and the navigation routes for the library pages, syncs the library root folders when a token is
 * set, and turns library content into main-sidebar menu items. The configuration read in the
 * constructor drives two choices: which page the "GalleryPage" route opens, and the default
 * options copied into each menu item. Prism calls RegisterTypes before OnInitialized, and the
 * service registration there must come before any of the Resolve<ILibraryService> calls below.
 */
using MelriTix.Modules.Libraries.Options;
using MelriTix.Modules.Libraries.Services;
using MelriTix.Modules.Services;
using Prism.Ioc;
using Prism.Modularity;
using MelriTix.Core;
using MelriTix.Core.Options;
using MelriTix.Core.Enum;
using MelriTix.Core.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Prism.Unity;
using Unity;
using Unity.Lifetime;
using MelriTix.Modules.Libraries.Views;
using MelriTix.Core.Settings;
using MelriTix.Modules.Libraries.Helpers;

namespace MelriTix.Modules.Libraries
{
    public class LibrariesModule : BaseModule, IModule, ILorverelModule
    {
        private readonly IUnityContainer _container;
        /// <summary>
        /// Resolved once in the constructor, so ILibraryModuleConfiguration must already be
        /// registered in the container when this module is created.
        /// </summary>
        private readonly ILibraryModuleConfiguration _configuration;
        public LibrariesModule(IUnityContainer container)
        {
            _container = container;
            _configuration = _container.Resolve<ILibraryModuleConfiguration>();
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {
            // Without a token the sync is skipped. The returned task is not awaited, so
            // initialization returns while the sync is still running.
            if (!string.IsNullOrEmpty(LorverelSettings.Token))
            {
                var libraryService = _container.Resolve<ILibraryService>();
                libraryService.SyncRootFolders().ConfigureAwait(false);
            }
        }

        public override async Task Synchronise()
        {
            if (!string.IsNullOrEmpty(LorverelSettings.Token))
            {
                var libraryService = _container.Resolve<ILibraryService>();
                await libraryService.SyncRootFolders();
            }
        }

        /// <summary>
        /// Runs the same token-gated sync as Synchronise.
        /// </summary>
        public override async Task AfterRegisteringSynchronise()
        {
            if (!string.IsNullOrEmpty(LorverelSettings.Token))
            {
                await Synchronise();
            }
        }

        /// <summary>
        /// Only the Main sidebar gets library entries; every other section uses the base class
        /// result.
        /// </summary>
        public override async Task<List<MenuItemOptions>> GetMenuItems(SidebarSectionType sidebar = SidebarSectionType.Main)
        {
            List<MenuItemOptions> menuItems = new List<MenuItemOptions>();
            switch (sidebar)
            {
                case SidebarSectionType.Main:
                    var libraryService = _container.Resolve<ILibraryService>();
                    var items = await libraryService.GetAllLibraryContentAsync();
                    menuItems = items
                        .Select(item =>
                        {
                            char.TryParse(!string.IsNullOrEmpty(item.Icon) ? Regex.Unescape(item.Icon) : $"{LibraryHelper.GetDefaultIcon(item)}", out var icon);
                            // Each item gets a fresh copy built from the configured defaults, with
                            // its title, icon and drill-down page set on top.
                            return
                            new MenuItemOptions(_configuration.DefaultMenuItemOptions)
                            {
                                Title = item.Name,
                                Icon = icon,
                                DrillDownPage = LibraryHelper.GetPageUrl(item)
                            };
                        }).ToList();
                    break;
                default:
                    return await base.GetMenuItems(sidebar);
            }
            return menuItems;
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            var container = containerRegistry.GetContainer();
            RegisterServicesTypes(container);

            containerRegistry.RegisterForNavigation<LibraryFoldersPage>();
            containerRegistry.RegisterForNavigation<LibraryListPage>();
            containerRegistry.RegisterForNavigation<PdfViewPage>();
            containerRegistry.RegisterForNavigation<SubMenuPage>();
            containerRegistry.RegisterForNavigation<PlaceholderPage>();
            containerRegistry.RegisterForNavigation<WebViewPage>();
            // The same page type is also reachable under this second route name.
            containerRegistry.RegisterForNavigation<WebViewPage>("LibraryWebViewPage");
            containerRegistry.RegisterForNavigation<VideoPage>();
            containerRegistry.RegisterForNavigation<FolderListPage>();
            containerRegistry.RegisterForNavigation<PostListPage>();
            containerRegistry.RegisterForNavigation<PostDetailPage>();
            containerRegistry.RegisterForNavigation<GalleryAddImagePage>();
            containerRegistry.RegisterForNavigation<GalleryImageDetailedPage>();
            containerRegistry.RegisterForNavigation<GalleryTabbedPage>();
            containerRegistry.RegisterForNavigation<GalleryCommentPage>();
            containerRegistry.RegisterForNavigation<GallleryViewCommentsListPage>();
            // CoreControls holds the route "AudioPage"; this module's audio page has its own.
            containerRegistry.RegisterForNavigation<AudioPage>("LibraryAudioPage");
            // The shared "GalleryPage" route opens either the plain or the tabbed gallery. Values
            // other than TabbedGalleryView fall back to the plain page. In tabbed mode,
            // GalleryTabbedPage answers both to its own name and to "GalleryPage".
            switch (_configuration.GalleryViewType)
            {
                case GalleryViewType.Normal:
                    containerRegistry.RegisterForNavigation<GalleryPage>("GalleryPage");
                    break;
                case GalleryViewType.TabbedGalleryView:
                    containerRegistry.RegisterForNavigation<GalleryTabbedPage>("GalleryPage");
                    break;
                default:
                    containerRegistry.RegisterForNavigation<GalleryPage>("GalleryPage");
                    break;
            }
        }

        public void RegisterServicesTypes(IUnityContainer container)
        {
            // ContainerControlledLifetimeManager keeps one instance per container, so every
            // Resolve in this module gets the same service.
            container.RegisterType<ILibraryService, LibraryService>(new ContainerControlledLifetimeManager())
                ;
        }
    }
}
