using System.Collections.Generic;
using System.Reactive;
using System.Threading.Tasks;
using MelriTix.Core.Enum;
using MelriTix.Core.Options;
using MelriTix.Core.Models;
using Prism.Modularity;
using Unity;

namespace MelriTix.Core.Services
{
    /// <summary>
    /// This interface handle the logic of the different modules in the app from the framework.
    /// It extends IModule, so a module that lists it maps the Prism calls to its own methods.
    /// </summary>
    public interface ISheshaModule : IModule
	{
		Task AppInitialized();
		Task AfterLogingOut();
		Task Synchronise();
		Task DeleteTableInfo();
        Task InAppBackgroundTask();
        Task<List<InboxItem>> GetInboxItems();
		Task AfterRegisteringSynchronise();
        Task<List<MenuItemOptions>> GetMenuItems(SidebarSectionType sidebar = SidebarSectionType.Main);

        /// <summary>
        /// Called with the Unity container so a module can add its own type registrations.
        /// </summary>
        void RegisterServicesTypes(IUnityContainer container); 
    }
}
