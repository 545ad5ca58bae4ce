/*
 * Registers the contacts feature with the Prism and Unity host. RegisterTypes first registers the
 * contacts service in the container, then registers each page of the module for navigation.
 * DataClient resolves that service from the module loader's static container on every access, so
 * it only works after RegisterTypes has run. Synchronise, the BaseModule override, awaits a full
 * contact list fetch through DataClient. The constructor and OnInitialized do no work.
 */
using Prism.Ioc;
using Prism.Navigation;
using Prism.Unity;
using MelriTix.Core.Extensions;
using MelriTix.Core.Services;
using MelriTix.Modules.Contacts.Options;
using MelriTix.Modules.Contacts.Services;
using MelriTix.Modules.Contacts.Views;
using MelriTix.Modules.Services;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Unity;
using Unity.Lifetime;
using Xamarin.Forms;

namespace MelriTix.Modules.Contacts
{
    public class ContactsModule : BaseModule, ISheshaModule
    {
        /// <summary>
        /// Resolved on each access rather than cached. Because of the container-controlled
        /// registration below, repeated resolves from the same container return one shared
        /// instance.
        /// </summary>
        public static IContactsService DataClient => ModuleLoader.Container.Resolve<IContactsService>();

        /// <summary>
        /// Initializes module
        /// </summary>
        public ContactsModule(IContactModuleConfiguration options)
        {
        }

        #region ISheshaModule Implementation

        public void OnInitialized(IContainerProvider containerProvider)
        {
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Unity's own container is needed here because the lifetime manager used in
            // RegisterServicesTypes is a Unity type that IContainerRegistry does not expose.
            IUnityContainer container = containerRegistry.GetContainer();

            //Register types here
            RegisterServicesTypes(container);

            //Register Views
            containerRegistry.RegisterForNavigation<ContactsListPage>();
            // With no name given, each page is registered under its type name, so string routes
            // such as "ContactDetailsPage" in the view models depend on these class names staying
            // unchanged.
            containerRegistry.RegisterForNavigation<AttendeeConnectPage>();
            containerRegistry.RegisterForNavigation<UsersListPage>();
            containerRegistry.RegisterForNavigation<ContactDetailsPage>();
            containerRegistry.RegisterForNavigation<EmployeeDirectoryPage>();
            containerRegistry.RegisterForNavigation<TabbedContactPage>();
            containerRegistry.RegisterForNavigation<NomineesListPage>();
            containerRegistry.RegisterForNavigation<SponsorDetailPage>();
            containerRegistry.RegisterForNavigation<SponsorsListPage>();
        }

        #endregion

        /// <summary>
        /// Fetches the contact list into the cache; the task ends once the fetched list has arrived.
        /// </summary>
        public override async Task Synchronise()
        {
            await DataClient.GetFullList();
        }

        public void RegisterServicesTypes(IUnityContainer container)
        {
            // ContainerControlledLifetimeManager keeps one ContactsService per container, so the
            // view models and DataClient share its state instead of each getting a new instance.
            container.RegisterType<IContactsService, ContactsService>(new ContainerControlledLifetimeManager());
        }
    }
}
