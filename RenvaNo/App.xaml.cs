/*
 * Boots a Prism and Xamarin.Forms application. The constructor shares the Unity container with
 * ModuleLoader, prepares the Akavache blob cache and sets up the Google place and direction
 * helpers. Prism calls RegisterTypes and ConfigureModuleCatalog to register pages and modules, and
 * OnInitialized picks the first page from the saved token and deep link. OnStart turns on App
 * Center analytics, crash reporting and push.
 */
using Akavache;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Microsoft.AppCenter.Push;
using Prism;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Unity;
using MelriTix.Core.Controls;
using MelriTix.Core.Services;
using MelriTix.Core.Services.Location.Google;
using MelriTix.Core.Settings;
using MelriTix.Modules.Chat;
using MelriTix.Modules.Chat.Interfaces;
using MelriTix.Modules.Contacts;
using MelriTix.Modules.Events;
using MelriTix.Modules.Facilities;
using MelriTix.Modules.Home;
using MelriTix.Modules.Inbox;
using MelriTix.Modules.Libraries;
using MelriTix.Modules.UserProfile;
using MelriTix.Modules.Weather;
using System;

using RenvaNo.ViewModels;
using RenvaNo.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenvaNo
{
    public partial class App : PrismApplication
    {
        #region Constructor

        /// <summary>
        /// Passes a null initializer, so no platform-specific registrations are added.
        /// </summary>
        public App() : this(null)
        {

        }

        public App(IPlatformInitializer initializer) : base(initializer)
        {
            // Gives ModuleLoader the same Unity container Prism uses, so module registrations and
            // resolutions share one container.
            ModuleLoader.Container = Container.GetContainer();
            // initialize the caches that will be used. 
            BlobCache.EnsureInitialized();

            GmsPlace.Init("YOUR_GOOGLE_API_KEY", "-25.731340,28.218370", 2000);
            GmsDirection.Init("YOUR_GOOGLE_API_KEY");
        }

        #endregion
        #region Methods

        protected async override void OnInitialized()
        {
            InitializeComponent();
            GlobalResources.Initialise();

            // Local DateTimeKind makes dates read back from the cache come out in local time.
            BlobCache.ApplicationName = "SheshaApp.App";
            BlobCache.ForcedDateTimeKind = DateTimeKind.Local;

            // A null or empty token sends the user to login. A deep link that is empty or only
            // whitespace counts as absent.
            if (string.IsNullOrEmpty(SheshaSettings.Token))
            {
                await NavigationService.NavigateAsync("NavigationPage/LoginPage");
            }
            else if (string.IsNullOrWhiteSpace(SheshaSettings.DeepLinkUrl))
            {
                await NavigationService.NavigateAsync("AppMasterDetailPage/NavigationPage/GridHomePage");
            }
            else
            {
                // With a MainPage already showing, the deep link is navigated relative to the
                // current stack. Otherwise the leading slash rebuilds the whole stack, so a link
                // "X" becomes "/AppMasterDetailPage/NavigationPage/GridHomePage/X".
                await NavigationService.NavigateAsync(MainPage != null ? $"{SheshaSettings.DeepLinkUrl}" : $"/AppMasterDetailPage/NavigationPage/GridHomePage/{SheshaSettings.DeepLinkUrl}");
            }
        }

        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Prism framework registration : Containers , Modules
            containerRegistry.GetContainer();
            // These registrations let the type names be used as segments in navigation URIs such
            // as the ones in OnInitialized.
            containerRegistry.RegisterForNavigation<NavigationPage>();
            containerRegistry.RegisterForNavigation<PrismMasterDetailPage, PrismMasterDetailPageViewModel>();
            containerRegistry.RegisterForNavigation<PrismContentPage, PrismContentPageViewModel>();

            // Sheshap framework registration - registering module to ModuleLoader
            var bootstrapper = new Bootstrapper();
            // Bootstrapper adds its registrations to the same registry after the framework pages.
            bootstrapper.RegisterTypes(containerRegistry);
        }

        protected override void ConfigureModuleCatalog(Prism.Modularity.IModuleCatalog moduleCatalog)
        {
            base.ConfigureModuleCatalog(moduleCatalog);
            // WhenAvailable makes each module initialise at startup, not on demand.
            moduleCatalog.AddModule<UserModule>(InitializationMode.WhenAvailable);
            moduleCatalog.AddModule<HomeModule>(InitializationMode.WhenAvailable);
            moduleCatalog.AddModule<ContactsModule>(InitializationMode.WhenAvailable);
            moduleCatalog.AddModule<EventsModule>(InitializationMode.WhenAvailable);
            moduleCatalog.AddModule<InboxModule>(InitializationMode.WhenAvailable);
            moduleCatalog.AddModule<CoreControlsModule>(InitializationMode.WhenAvailable);
            moduleCatalog.AddModule<LibrariesModule>(InitializationMode.WhenAvailable);
            moduleCatalog.AddModule<FacilitiesModule>(InitializationMode.WhenAvailable);
            moduleCatalog.AddModule<WeatherModule>(InitializationMode.WhenAvailable);
            moduleCatalog.AddModule<ChatModule>(InitializationMode.WhenAvailable);
        }

        protected override void OnStart()
        {
            // One secret string carries a separate entry for each platform, and App Center uses
            // the entry for the platform it runs on.
            AppCenter.Start("ios=YOUR_IOS_APP_SECRET;" +
                              "android=YOUR_ANDROID_APP_SECRET;",
                              typeof(Analytics), typeof(Crashes), typeof(Push));

        }
        #endregion
    }
}
