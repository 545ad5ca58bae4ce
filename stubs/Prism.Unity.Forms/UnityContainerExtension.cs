// Stands in for Prism.Unity.Forms' UnityContainerExtension and its GetContainer extensions: Prism's
// container interfaces over one IUnityContainer.
using System;
using System.Linq;
using Prism.Ioc;
using Unity;
using Unity.Resolution;

namespace Prism.Unity
{
    public class UnityContainerExtension : IContainerExtension
    {
        public UnityContainerExtension(IUnityContainer container)
        {
            Instance = container;
        }

        public IUnityContainer Instance { get; }

        public IContainerRegistry RegisterInstance(Type type, object instance)
        {
            Instance.RegisterInstance(type, instance);
            return this;
        }

        public IContainerRegistry Register(Type from, Type to)
        {
            Instance.RegisterType(from, to);
            return this;
        }

        public object Resolve(Type type) => Instance.Resolve(type);

        public object Resolve(Type type, params (Type Type, object Instance)[] parameters) =>
            Instance.Resolve(type, parameters.Select(p => (ResolverOverride)new DependencyOverride(p.Type, p.Instance)).ToArray());
    }

    public static class PrismIocExtensions
    {
        /// <summary>The Unity container behind the registry.</summary>
        public static IUnityContainer GetContainer(this IContainerRegistry containerRegistry) => ((UnityContainerExtension)containerRegistry).Instance;

        /// <summary>The Unity container behind the provider.</summary>
        public static IUnityContainer GetContainer(this IContainerProvider containerProvider) => ((UnityContainerExtension)containerProvider).Instance;
    }
}
