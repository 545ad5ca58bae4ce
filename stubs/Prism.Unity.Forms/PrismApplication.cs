// Stands in for Prism.Unity.Forms' Prism.Unity.PrismApplication: the Prism app class on the Unity container.
using Prism.Ioc;
using Unity;

namespace Prism.Unity
{
    public abstract class PrismApplication : PrismApplicationBase
    {
        protected PrismApplication(IPlatformInitializer initializer = null) : base(initializer)
        {
        }

        protected override IContainerExtension CreateContainerExtension() => new UnityContainerExtension(new UnityContainer());
    }
}
