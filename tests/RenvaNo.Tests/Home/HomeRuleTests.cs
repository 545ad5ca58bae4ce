using System;
using System.IO;
using System.Linq;
using System.Threading;
using MelriTix.Core.Options;
using MelriTix.Core.Settings;
using MelriTix.Modules.Home.Options;
using MelriTix.Modules.Home.ViewModels;
using MelriTix.Modules.Home.Views;
using Prism.Navigation;
using StandIn;
using Unity;
using Xamarin.Forms;
using Xunit;

namespace RenvaNo.Tests.Home
{
    /// <summary>
    /// Which home tiles and side menu items show by sign-in state: signed out (a blank token) keeps
    /// the items for anonymous users, signed in drops those meant only for them; and the
    /// navigation page that reports each push and pop.
    /// </summary>
    [Collection("Preferences")]
    public class HomeRuleTests : IDisposable
    {
        private readonly string _folder = Directory.CreateTempSubdirectory("renvano-home-rules-").FullName;

        public HomeRuleTests()
        {
            PhoneStorage.DataFolder = _folder;
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        private static MenuItemOptions[] Items() => new[]
        {
            new MenuItemOptions { Title = "Agenda" },
            new MenuItemOptions { Title = "Connect", ShowIfUnauthenticated = true },
            new MenuItemOptions { Title = "Register", ShowOnlyForUnauthenticated = true }
        };

        [Theory]
        [InlineData("  ", new[] { "Connect", "Register" })]
        [InlineData("token-1", new[] { "Agenda", "Connect" })]
        public void The_grid_and_the_side_menu_keep_the_items_for_the_sign_in_state(string token, string[] shown)
        {
            LorverelSettings.Token = token;
            var configuration = new HomeModuleConfiguration();
            configuration.ConfiguredModules.AddRange(Items());
            configuration.SideMenuOptions.AddRange(Items());
            var container = new UnityContainer();
            container.RegisterInstance<IHomeModuleConfiguration>(configuration);

            var grid = new GridHomePageViewModel(configuration, container, null);
            grid.OnNavigatingTo(new NavigationParameters());
            var menu = new LorverelAppMasterDetailPageViewModel(null, container);
            menu.OnNavigatingTo(new NavigationParameters());

            Assert.True(SpinWait.SpinUntil(() => grid.ConfiguredModules != null, 5000));
            // Configured tiles come first; items of modules other tests have built may follow.
            Assert.Equal(shown, grid.ConfiguredModules.Take(shown.Length).Select(t => t.Title));
            Assert.Equal(shown, menu.MenuItems.Select(t => t.Title));
        }

        [Fact]
        public void The_navigation_page_pushes_and_pops_pages_that_have_no_title()
        {
            var navigation = new LorverelAppNavigationPage();

            navigation.PushAsync(new ContentPage()).Wait();
            navigation.PushAsync(new ContentPage { Title = "Agenda" }).Wait();
            navigation.PopAsync().Wait();

            Assert.Null(navigation.CurrentPage.Title);
        }
    }
}
