// Stands in for Prism.Forms' Prism.Ioc.IContainerRegistryExtensions: registering pages for navigation.
using Prism.Mvvm;
using Prism.Navigation;

namespace Prism.Ioc
{
    public static class IContainerRegistryExtensions
    {
        /// <summary>Registers the page under its type name.</summary>
        public static void RegisterForNavigation<TView>(this IContainerRegistry containerRegistry)
        {
            RegisterForNavigation<TView>(containerRegistry, typeof(TView).Name);
        }

        /// <summary>Registers the page under the given navigation name.</summary>
        public static void RegisterForNavigation<TView>(this IContainerRegistry containerRegistry, string name)
        {
            PageNavigationRegistry.Register(name, typeof(TView));
        }

        /// <summary>Registers the page under its type name, autowired with the given view model.</summary>
        public static void RegisterForNavigation<TView, TViewModel>(this IContainerRegistry containerRegistry)
        {
            ViewModelLocator.Register(typeof(TView), typeof(TViewModel));
            RegisterForNavigation<TView>(containerRegistry, typeof(TView).Name);
        }
    }
}
