/*
 * Plugs the chat feature into a Prism app backed by Unity. RegisterTypes adds the conversation and
 * message services to the Unity container and registers the two chat pages for navigation. The
 * static properties resolve those services from ModuleLoader.Container on each access, so they
 * depend on that registration having run first. Synchronise calls GetFullList on the conversation
 * service and then on the message service.
 */
using Unity;
using Xamarin.Forms;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Unity;
using Unity.Lifetime;
using MelriTix.Core.Services;
using MelriTix.Modules.Services;
using MelriTix.Modules.Chat.Options;
using MelriTix.Modules.Chat.Views;
using MelriTix.Modules.Chat.Services;


namespace MelriTix.Modules.Chat
{
    public class ChatModule: BaseModule, IModule, ILorverelModule
    {

        #region Services
        /// <summary>
        /// Resolves afresh on every get rather than caching, so it reflects whatever the shared
        /// container currently holds.
        /// </summary>
        public static IMessageService MessageDataClient
        {
            get => ModuleLoader.Container.Resolve<IMessageService>();
        }
        public static IConversationService ConversationDataClient
        {
            get => ModuleLoader.Container.Resolve<IConversationService>();
        }
        #endregion

        public ChatModule(IChatModuleConfiguration options)
        {
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            IUnityContainer container = containerRegistry.GetContainer();
            RegisterServicesTypes(container);

            containerRegistry.RegisterForNavigation<ConversationListPage>();
            containerRegistry.RegisterForNavigation<ConversationDetailsPage>();
        }

        #region Synchronisation
        public async override System.Threading.Tasks.Task Synchronise()
        {
            ConversationDataClient.GetFullList();
            MessageDataClient.GetFullList();
        }
        #endregion

        public void RegisterServicesTypes(IUnityContainer container)
        {
            // ContainerControlledLifetimeManager keeps one instance per container, so every access
            // through the static properties shares that service and its state.
            container.RegisterType<IConversationService, ConversationService>(new ContainerControlledLifetimeManager());
            container.RegisterType<IMessageService, MessageService>(new ContainerControlledLifetimeManager());
        }
    }
}
