/*
 * Registers the weather page with its view model for Prism navigation and offers a hook that
 * registers WeatherService as IWeatherService.
 */
using Prism.Ioc;
using MelriTix.Modules.Services;
using MelriTix.Modules.Weather.Services;
using MelriTix.Modules.Weather.ViewModels;
using MelriTix.Modules.Weather.Views;
using Unity;
using Unity.Lifetime;

namespace MelriTix.Modules.Weather
{
    public class WeatherModule : BaseModule
    {
        public override void OnInitialized(IContainerProvider containerProvider)
        {
        }

        public virtual void RegisterServicesTypes(IUnityContainer container)
        {
            // ContainerControlledLifetimeManager makes the container hand out one shared instance.
            container.RegisterType<IWeatherService, WeatherService>(new ContainerControlledLifetimeManager());
        }

        public override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterForNavigation<WeatherForecastPage, WeatherForecastPageViewModel>();
        }
    }
}
