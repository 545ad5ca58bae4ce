// Stands in for Prism.Forms' container abstraction (Prism.Ioc): IContainerRegistry,
// IContainerProvider and IContainerExtension, which a container package implements.
using System;

namespace Prism.Ioc
{
    /// <summary>Registers types with the app's container.</summary>
    public interface IContainerRegistry
    {
        IContainerRegistry RegisterInstance(Type type, object instance);

        IContainerRegistry Register(Type from, Type to);
    }

    /// <summary>Builds instances from the app's container.</summary>
    public interface IContainerProvider
    {
        object Resolve(Type type);

        /// <summary>Builds the type, handing the given instances to constructor parameters of their types.</summary>
        object Resolve(Type type, params (Type Type, object Instance)[] parameters);
    }

    public interface IContainerExtension : IContainerRegistry, IContainerProvider
    {
    }

    /// <summary>The container of the running app, for pages and views built outside navigation (XAML autowiring).</summary>
    internal static class ContainerLocator
    {
        internal static IContainerExtension Container { get; set; }
    }
}
