// Stands in for Prism.Forms' Prism.Navigation.Xaml.Navigation: the navigation service that belongs
// to a page.
using Prism.Ioc;
using Xamarin.Forms;

namespace Prism.Navigation.Xaml
{
    public static class Navigation
    {
        private static readonly BindableProperty NavigationServiceProperty =
            BindableProperty.CreateAttached("NavigationService", typeof(INavigationService), typeof(Navigation), null);

        /// <summary>The page's own navigation service (navigating from, and going back from, that page); made on first use.</summary>
        public static INavigationService GetNavigationService(Page page)
        {
            var service = (INavigationService)page.GetValue(NavigationServiceProperty);
            if (service == null)
            {
                service = (INavigationService)ContainerLocator.Container.Resolve(typeof(INavigationService));
                if (service is PageNavigationService pageService)
                    pageService.Page = page;
                page.SetValue(NavigationServiceProperty, service);
            }
            return service;
        }
    }
}
