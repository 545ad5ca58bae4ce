// Stands in for Prism.Forms' modularity (Prism.Modularity): IModule, the module catalog and
// AddModule. PrismApplicationBase builds the catalog's modules from the container at start.
using System;
using System.Collections.Generic;
using Prism.Ioc;

namespace Prism.Modularity
{
    /// <summary>A feature module: registers its types, then initialises.</summary>
    public interface IModule
    {
        void RegisterTypes(IContainerRegistry containerRegistry);

        void OnInitialized(IContainerProvider containerProvider);
    }

    /// <summary>When a module is initialised: at start, or when asked for.</summary>
    public enum InitializationMode
    {
        WhenAvailable,
        OnDemand
    }

    /// <summary>The modules the app is made of.</summary>
    public interface IModuleCatalog
    {
        IReadOnlyList<(Type ModuleType, InitializationMode Mode)> Modules { get; }

        IModuleCatalog AddModule(Type moduleType, InitializationMode mode);
    }

    public class ModuleCatalog : IModuleCatalog
    {
        private readonly List<(Type, InitializationMode)> _modules = new List<(Type, InitializationMode)>();

        public IReadOnlyList<(Type ModuleType, InitializationMode Mode)> Modules => _modules;

        public IModuleCatalog AddModule(Type moduleType, InitializationMode mode)
        {
            _modules.Add((moduleType, mode));
            return this;
        }
    }

    public static class ModuleCatalogExtensions
    {
        public static IModuleCatalog AddModule<T>(this IModuleCatalog catalog, InitializationMode mode) where T : IModule
        {
            return catalog.AddModule(typeof(T), mode);
        }
    }
}
