// Stands in for Prism.Forms' Prism.PrismApplicationBase and IPlatformInitializer: the app class that
// builds the container, registers types, loads the modules and starts navigation.
using Prism.Ioc;
using Prism.Modularity;
using Prism.Navigation;
using Xamarin.Forms;

namespace Prism
{
    /// <summary>Platform registrations made before the app's own.</summary>
    public interface IPlatformInitializer
    {
        void RegisterTypes(IContainerRegistry containerRegistry);
    }

    public abstract class PrismApplicationBase : Application
    {
        private readonly IPlatformInitializer _platformInitializer;
        private readonly IContainerExtension _containerExtension;

        /// <summary>
        /// Makes the container; the rest of the start (registration, modules, OnInitialized) is posted
        /// to the UI thread, so it runs after the derived app's constructor body.
        /// </summary>
        protected PrismApplicationBase(IPlatformInitializer platformInitializer)
        {
            _platformInitializer = platformInitializer;
            _containerExtension = CreateContainerExtension();
            ContainerLocator.Container = _containerExtension;
            _containerExtension.RegisterInstance(typeof(IContainerExtension), _containerExtension);
            _containerExtension.RegisterInstance(typeof(IContainerProvider), _containerExtension);
            _containerExtension.RegisterInstance(typeof(IContainerRegistry), _containerExtension);
            _containerExtension.Register(typeof(INavigationService), typeof(PageNavigationService));
            Device.BeginInvokeOnMainThread(Initialize);
        }

        public IContainerProvider Container => _containerExtension;

        /// <summary>The app-level navigation service: navigates from the current page (or sets the main page when there is none).</summary>
        protected INavigationService NavigationService { get; private set; }

        protected abstract IContainerExtension CreateContainerExtension();

        private void Initialize()
        {
            _platformInitializer?.RegisterTypes(_containerExtension);
            RegisterTypes(_containerExtension);

            var catalog = new ModuleCatalog();
            _containerExtension.RegisterInstance(typeof(IModuleCatalog), catalog);
            ConfigureModuleCatalog(catalog);
            foreach (var (moduleType, mode) in catalog.Modules)
            {
                if (mode != InitializationMode.WhenAvailable)
                    continue;
                var module = (IModule)_containerExtension.Resolve(moduleType);
                module.RegisterTypes(_containerExtension);
                module.OnInitialized(_containerExtension);
            }

            NavigationService = (INavigationService)_containerExtension.Resolve(typeof(INavigationService));
            OnInitialized();
        }

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected virtual void ConfigureModuleCatalog(IModuleCatalog moduleCatalog)
        {
        }

        protected abstract void OnInitialized();
    }
}
