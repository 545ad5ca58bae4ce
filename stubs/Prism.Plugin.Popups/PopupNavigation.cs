// Stands in for Prism.Plugin.Popups: RegisterPopupNavigationService and the navigation service it
// registers, which shows PopupPages modally (GoBack from one closes it).
using Prism.Ioc;
using Prism.Navigation;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Prism.Plugin.Popups
{
    public class PopupPageNavigationService : PageNavigationService
    {
        public PopupPageNavigationService(IContainerProvider container) : base(container)
        {
        }

        protected override bool IsModal(Page page) => page is PopupPage || base.IsModal(page);
    }

    public static class PopupRegistrationExtensions
    {
        /// <summary>Makes every navigation service built from now on show PopupPages modally.</summary>
        public static IContainerRegistry RegisterPopupNavigationService(this IContainerRegistry containerRegistry)
        {
            return containerRegistry.Register(typeof(INavigationService), typeof(PopupPageNavigationService));
        }
    }
}
