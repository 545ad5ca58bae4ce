/*
 * Registers the home service as a single shared instance in the Unity container, then registers
 * two pages for navigation.
 */
using Prism.Ioc;
using Prism.Modularity;
using Prism.Unity;
using MelriTix.Core.Services;
using MelriTix.Modules.Home.Options;
using MelriTix.Modules.Home.Services;
using MelriTix.Modules.Home.Views;
using MelriTix.Modules.Services;
using Unity;
using Unity.Lifetime;

namespace MelriTix.Modules.Home
{
    public class HomeModule : BaseModule, IModule, ILorverelModule
    {
        public HomeModule(IHomeModuleConfiguration options)
        {
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {
        }

        public void RegisterServicesTypes(IUnityContainer container)
        {
            // ContainerControlledLifetimeManager makes every resolve of IHomeService return the
            // same HomeService instance.
            container.RegisterType<IHomeService, HomeService>(new ContainerControlledLifetimeManager());
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Gets the Unity container behind the Prism registry so Unity lifetime managers can be
            // used.
            var container = containerRegistry.GetContainer();
            RegisterServicesTypes(container);

            containerRegistry.RegisterForNavigation<GridHomePage>();
            // Navigation must use the key "AppMasterDetailPage", not the class name.
            containerRegistry.RegisterForNavigation<LorverelAppMasterDetailPage>("AppMasterDetailPage");
        }
    }
}
