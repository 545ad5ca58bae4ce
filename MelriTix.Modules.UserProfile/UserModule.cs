/*
 * Registers the user module with Prism and Unity: one shared authentication service plus
 * navigation pages, where the pages bound to the names "LoginPage" and "ProfilePage" depend on the
 * configured login type. The configuration is injected through the constructor and read during
 * RegisterTypes. After initialization the module records the current time as the app installation
 * date if none is set.
 */
using Prism.Ioc;
using Prism.Modularity;
using Prism.Unity;
using MelriTix.Core.Services;
using MelriTix.Modules.Services;
using MelriTix.Modules.UserProfile.Options;
using MelriTix.Modules.UserProfile.Services;
using MelriTix.Modules.UserProfile.Views;
using System;
using Unity;
using Unity.Lifetime;
using MelriTix.Core.Settings;

namespace MelriTix.Modules.UserProfile
{
    public class UserModule : BaseModule, IModule, ISheshaModule
    {
        private readonly IUserModuleConfiguration _configuration;
        public UserModule(IUserModuleConfiguration configuration) :base()
        {
            _configuration = configuration;
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {
            // assume that application has been installed before user module initialized
            if (!SheshaSettings.AppInstallationDate.HasValue || SheshaSettings.AppInstallationDate == DateTime.MinValue)
            {
                // DateTime.Now gives local time, not UTC.
                SheshaSettings.AppInstallationDate = DateTime.Now;
            }
        }

        public void RegisterServicesTypes(IUnityContainer container)
        {
            // Login/SignUp
            container.RegisterType<IAuthenticationService, AuthenticationService>(new ContainerControlledLifetimeManager());
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // The underlying Unity container is needed for the registration that takes a Unity
            // lifetime manager.
            var container = containerRegistry.GetContainer();

            RegisterServicesTypes(container);

            // For example, Otp makes "LoginPage" open LoginWithCellNumberPage, while Simple and
            // any unlisted value fall back to UserProfilePage.
            switch (_configuration.LoginType)
            {
                case Options.LoginType.UsernamePassword:
                    containerRegistry.RegisterForNavigation<LoginPage>("LoginPage");
                    break;
                case Options.LoginType.Otp:
                    containerRegistry.RegisterForNavigation<LoginWithCellNumberPage>("LoginPage");
                    break;
                case Options.LoginType.Simple:
                    containerRegistry.RegisterForNavigation<UserProfilePage>("LoginPage");
                    break;
                default:
                    containerRegistry.RegisterForNavigation<UserProfilePage>("LoginPage");
                    break;
            }
            
            // Simple and unlisted values bind "ProfilePage" to UserProfilePage too, so in those
            // modes both names reach the same page.
            switch (_configuration.LoginType)
            {
                case Options.LoginType.Simple:
                    containerRegistry.RegisterForNavigation<UserProfilePage>("ProfilePage");
                    break;
                case Options.LoginType.UsernamePassword:
                case Options.LoginType.Otp:
                    containerRegistry.RegisterForNavigation<ProfilePage>("ProfilePage");
                    break;
                default:
                    containerRegistry.RegisterForNavigation<UserProfilePage>("ProfilePage");
                    break;
            }


            // Each of these is registered under its type name, so LoginWithCellNumberPage is also
            // reachable directly, besides "LoginPage" in Otp mode.
            containerRegistry.RegisterForNavigation<VerificationCodePage>();
            containerRegistry.RegisterForNavigation<RegisterPage>();
            containerRegistry.RegisterForNavigation<TownPicker>();
            containerRegistry.RegisterForNavigation<ForgotPasswordPage>();
            containerRegistry.RegisterForNavigation<LoginWithCellNumberPage>();
        }
    }
}
