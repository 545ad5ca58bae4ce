/*
 * Registers the events feature with the Prism and Unity containers when the module loads.
 * RegisterTypes first takes the underlying Unity container to register the events service, then
 * registers six pages for navigation by type. Initialization does nothing, and synchronisation
 * defers to the base module.
 */
using Prism.Ioc;
using Prism.Modularity;
using Prism.Unity;
using MelriTix.Core.Services;
using MelriTix.Modules.Events.Services;
using MelriTix.Modules.Events.Views;
using MelriTix.Modules.Services;
using System.Threading.Tasks;
using Unity;
using Unity.Lifetime;

namespace MelriTix.Modules.Events
{
    public class EventsModule : BaseModule, IModule, ISheshaModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
        }

        public void RegisterServicesTypes(IUnityContainer container)
        {
            // ContainerControlledLifetimeManager makes the container hand out one shared
            // EventsService instance, so every view model that resolves IEventsService gets the
            // same service.
            container.RegisterType<IEventsService, EventsService>(new ContainerControlledLifetimeManager());
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            var container = containerRegistry.GetContainer();
            RegisterServicesTypes(container);

            containerRegistry.RegisterForNavigation<EventsListPage>();
            containerRegistry.RegisterForNavigation<EventQRCodeScanPage>();
            containerRegistry.RegisterForNavigation<EventDetailsPage>();
            containerRegistry.RegisterForNavigation<EventCategoriesPage>();
            containerRegistry.RegisterForNavigation<EventGroupedListPage>();
            containerRegistry.RegisterForNavigation<SpeakerDetailsPage>();
        }

        public override Task Synchronise()
        {
            return base.Synchronise();
        }
    }
}
