/*
 * Registers the facilities feature with the Prism and Unity container. It adds one shared stations
 * service, navigation routes for the list, details, rating, new comment and map pages, and popup
 * navigation. RegisterTypes gets the Unity container and passes it to RegisterServicesTypes before
 * it adds the page routes.
 */
using Prism.Ioc;
using Prism.Plugin.Popups;
using Prism.Unity;
using Rg.Plugins.Popup;
using MelriTix.Core.Services;
using MelriTix.Modules.Facilities.Options;
using MelriTix.Modules.Facilities.Services;
using MelriTix.Modules.Facilities.Views;
using MelriTix.Modules.Services;
using Unity;
using Unity.Lifetime;
using Xamarin.Forms;

namespace MelriTix.Modules.Facilities
{
    public class FacilitiesModule: BaseModule, Prism.Modularity.IModule, ILorverelModule
    {

        public FacilitiesModule(IStationModuleConfiguration options): base()
        {
            
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {
        }

        public void RegisterServicesTypes(IUnityContainer container)
        {

            // ContainerControlledLifetimeManager keeps one instance per container, so every
            // resolve of IStationsService returns the same StationsService.
            container.RegisterType<IStationsService, StationsService>(new ContainerControlledLifetimeManager());

        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // The Unity container is needed here because the service registration above uses a
            // Unity-specific lifetime manager.
            var container = containerRegistry.GetContainer();
            RegisterServicesTypes(container);


            containerRegistry.RegisterForNavigation<FacilitiesListPage>();
            containerRegistry.RegisterForNavigation<FacilityDetailsPage>();
            containerRegistry.RegisterForNavigation<RatingPage>();
            containerRegistry.RegisterForNavigation<NewCommentPage>();
            containerRegistry.RegisterForNavigation<FacilityMapPage>();
            containerRegistry.RegisterPopupNavigationService();

        }
    }
}
