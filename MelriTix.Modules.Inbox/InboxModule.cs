/*
 * Registers the inbox service and the inbox pages with the Prism/Unity container, and serves the
 * base module's inbox and sync calls by delegating to that service. RegisterServicesTypes
 * registers IInboxService as a container-wide singleton. The static DataClient property later
 * resolves that service from ModuleLoader.Container and caches it for every instance. The service
 * must therefore be registered there before any of the overrides run.
 */
using Prism;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Unity;
using MelriTix.Core.Services;
using MelriTix.Modules.Inbox.Options;
using MelriTix.Modules.Inbox.Services;
using MelriTix.Modules.Inbox.Views;
using MelriTix.Modules.Services;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Unity;
using Unity.Lifetime;
using Xamarin.Forms;

namespace MelriTix.Modules.Inbox
{
    public class InboxModule : BaseModule, IModule, ISheshaModule
    {
        /// <summary>
        /// Static, so one cached service is shared by all module instances; it is filled only by
        /// the DataClient getter.
        /// </summary>
        private static IInboxService _dataClient;

        private readonly IInboxModuleConfiguration _inboxModuleConfiguration;

        public InboxModule(IInboxModuleConfiguration options, IUnityContainer unityContainer)
        {
            _inboxModuleConfiguration = options;
        }
        public void OnInitialized(IContainerProvider containerProvider)
        {
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            var container = containerRegistry.GetContainer();
            // The service is registered through the underlying Unity container because it needs a
            // ContainerControlledLifetimeManager.
            RegisterServicesTypes(container);

            containerRegistry.RegisterForNavigation<InboxPage>();
            containerRegistry.RegisterForNavigation<PDFDetailsPage>();
            containerRegistry.RegisterForNavigation<NotificationDetailsPage>();
            containerRegistry.RegisterForNavigation<HtmlNotificationDetailPage>();
        }


        /// <summary>
        /// Pass-through: the item list comes entirely from the cached service.
        /// </summary>
        public async override Task<List<Core.Models.InboxItem>> GetInboxItems()
        {
            return await DataClient.GetInboxItemsAsync();
        }

        /// <summary>
        /// Synchronise and AfterRegisteringSynchronise make the same service call.
        /// </summary>
        public async override Task Synchronise()
        {
            await DataClient.GetAllInboxItems().GetAwaiter();
        }

        public async override Task AfterRegisteringSynchronise()
        {
            await DataClient.GetAllInboxItems().GetAwaiter();
        }

        public void RegisterServicesTypes(IUnityContainer container)
        {
            // ContainerControlledLifetimeManager makes every resolve of IInboxService from this
            // container return one instance, so the pages that resolve it share its state.
            container.RegisterType<IInboxService, InboxService>(new ContainerControlledLifetimeManager());
        }

        public static IInboxService DataClient
        {
            get
            {
                // Resolved on the first read only; later reads return the cached instance even if
                // the container is replaced.
                if (_dataClient == null)
                {
                    _dataClient = ModuleLoader.Container.Resolve<IInboxService>();
                }
                return _dataClient;
            }
        }
    }
}
