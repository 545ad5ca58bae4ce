/*
 * Base for application modules: Prism registration and initialisation hooks plus app lifecycle
 * hooks for start, login, logout, sync, background work, table deletion, inbox and menu. Every
 * hook here does nothing or returns an empty list, so a subclass overrides only the ones it needs.
 */
using MelriTix.Core.Models;
using MelriTix.Core.Enum;
using MelriTix.Core.Options;
using MelriTix.Core.Services;
using Prism.Ioc;
using Prism.Modularity;
using System.Collections.Generic;
using System.Threading.Tasks;
using Unity;

namespace MelriTix.Modules.Services
{
    public class BaseModule : IModule, ILorverelModule
    {
        /// <summary>
        /// Each module built is listed in ModuleLoader.Modules, so the calls made on every module
        /// reach it.
        /// </summary>
        public BaseModule()
        {
            // GetType returns the runtime subclass type, so each derived module is listed under
            // its own type rather than BaseModule.
            ModuleLoader.AddModule(GetType());
        }

        public virtual void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }

        public virtual void OnInitialized(IContainerProvider containerProvider)
        {
        }

        public virtual void RegisterServicesTypes(IUnityContainer container)
        {
        }

        public virtual async Task AppInitialized()
        {
            // Awaiting an already completed task finishes at once, so callers get a completed task
            // and no work is done.
            await Task.FromResult(true);
        }

        public virtual async Task DeleteTableInfo()
        {
            await Task.FromResult(true);
        }

        public virtual async Task InAppBackgroundTask()
        {
            await Task.FromResult(true);
        }

        public virtual async Task Synchronise()
        {
            await Task.FromResult(true);
        }

        public virtual async Task<List<InboxItem>> GetInboxItems()
        {
            // A new empty list is built on each call.
            return await Task.FromResult(new List<InboxItem>()); 
        }

        public virtual async Task AfterLogingOut()
        {
            await Task.FromResult(true);
        }


        public virtual async Task AfterLoginInitAsync()
        {
            await Task.FromResult(true);
        }

        public virtual async Task AfterRegisteringSynchronise()
        {
            await Task.FromResult(true);
        }

        /// <summary>
        /// When no section is passed, the Main section is assumed.
        /// </summary>
        public virtual Task<List<MenuItemOptions>> GetMenuItems(SidebarSectionType sidebar = SidebarSectionType.Main)
        {
            return Task.FromResult(new List<MenuItemOptions>());
        }
    }
}
