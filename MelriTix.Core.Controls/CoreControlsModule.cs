/*
 * Registers this module's pages with Prism. RegisterTypes fetches the underlying Unity container
 * and hands it to RegisterServicesTypes for service registrations. It then registers three views
 * for navigation.
 */
using Prism.Ioc;
using Prism.Modularity;
using MelriTix.Modules.Services;
using MelriTix.Core.Services;
using Unity;
using Prism.Unity;
using MelriTix.Core.Controls.Views;

namespace MelriTix.Core.Controls
{
    public class CoreControlsModule : BaseModule, IModule, ISheshaModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
        }

        public void RegisterServicesTypes(IUnityContainer container) 
        {
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            var container = containerRegistry.GetContainer();
            RegisterServicesTypes(container); 

            // With no name given, each page is registered under its type name, which becomes its
            // navigation key.
            containerRegistry.RegisterForNavigation<CarouselCell>();
            containerRegistry.RegisterForNavigation<PelrivikImageCarouselPage>();
            containerRegistry.RegisterForNavigation<AudioPage>();
        }
    }
}
