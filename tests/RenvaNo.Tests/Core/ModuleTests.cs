using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MelriTix.Core.Enum;
using MelriTix.Core.Extensions;
using MelriTix.Core.Options;
using MelriTix.Core.Services;
using MelriTix.Modules.Services;
using Prism.Ioc;
using Prism.Modularity;
using Unity;
using Xunit;

namespace RenvaNo.Tests.Core
{
    /// <summary>
    /// Modules on BaseModule: Prism's calls reach them whether they hide or override its members,
    /// and the calls made on every module (menu items) reach each one built.
    /// </summary>
    [Collection("Preferences")]
    public class ModuleTests
    {
        /// <summary>Hides the base members with its own, as ContactsModule does.</summary>
        private class HidingModule : BaseModule, ISheshaModule
        {
            public static bool Registered;
            public void RegisterTypes(IContainerRegistry containerRegistry) => Registered = true;
            public void OnInitialized(IContainerProvider containerProvider) { }
        }

        /// <summary>Overrides the base members, as WeatherModule does, and gives home menu items.</summary>
        private class OverridingModule : BaseModule
        {
            public static bool Registered;
            public override void RegisterTypes(IContainerRegistry containerRegistry) => Registered = true;

            public override Task<List<MenuItemOptions>> GetMenuItems(SidebarSectionType sidebar = SidebarSectionType.Main) =>
                Task.FromResult(sidebar == SidebarSectionType.Main
                    ? new List<MenuItemOptions> { new MenuItemOptions { Title = "Library" } }
                    : new List<MenuItemOptions>());
        }

        [Fact]
        public async Task Prism_reaches_hiding_and_overriding_modules_and_the_home_grid_gets_their_items()
        {
            IModule hiding = new HidingModule();
            IModule overriding = new OverridingModule();

            hiding.RegisterTypes(null);
            overriding.RegisterTypes(null);
            var items = await new UnityContainer().ExecuteModulesMethods(x => x.GetMenuItems(SidebarSectionType.Main));

            Assert.True(HidingModule.Registered);
            Assert.True(OverridingModule.Registered);
            Assert.Contains(ModuleLoader.Modules, m => m.AsType() == typeof(HidingModule));
            Assert.All(ModuleLoader.Modules, m => Assert.Contains(typeof(ILorverelModule), m.ImplementedInterfaces));
            Assert.Equal(new[] { "Library" }, items.Select(i => i.Title));
        }
    }
}
