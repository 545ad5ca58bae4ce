/*
 * Home page code-behind that, each time the page appears, checks once whether the update settings
 * report a newer version than the installed one. OnAppearing awaits CheckingForAppUpdates, which
 * refreshes the settings through the bound view model, compares versions with
 * IsNewerVersionAvailable, then offers to open the store or closes the app on Cancel. A flag field
 * limits the check to one run until the user picks Update.
 */
using System;
using System.Threading.Tasks;
using MelriTix.Core.Interfaces;
using MelriTix.Core.Models;
using MelriTix.Core.Settings;
using MelriTix.Modules;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Unity;
using Acr.UserDialogs;
using MelriTix.Core.Extensions;
using MelriTix.Modules.Home.ViewModels;
using MelriTix.Modules.Home.Services;
using System.Linq;

namespace MelriTix.Modules.Home.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GridHomePage : ContentPage
    {
        private readonly MelriTix.Modules.Home.Services.IHomeService _homeService;
        private readonly IUnityContainer _unityContainer;
        public GridHomePage(IUnityContainer unityContainer)
        {
            try
            {
                InitializeComponent();
                _unityContainer = unityContainer;
                // Exceptions from page inflation or resolution are printed and swallowed, so
                // construction still completes.
                _homeService = _unityContainer.Resolve<MelriTix.Modules.Home.Services.IHomeService>();
            }
            catch (Exception e)
            {
                e.Print();
            }
        }

        /// <summary>
        /// Set after the first check so later appearances skip it, and cleared again when the store
        /// is opened so returning to the page checks again.
        /// </summary>
        bool _CheckedForNewVersion = false;
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await CheckingForAppUpdates();
        }

        private async Task CheckingForAppUpdates()
        {
            var viewModel = this.BindingContext as GridHomePageViewModel;
            if (!_CheckedForNewVersion)
            {
                // Refreshes the update settings before LorverelSettings.AppUpdate is read in
                // IsNewerVersionAvailable, so this await must come first.
                await viewModel.CheckAppUpdates();
                // Read after the refresh so the store URL used below matches the refreshed
                // settings.
                AppUpdate appUpdate = LorverelSettings.AppUpdate;
                viewModel.IsBusy = true;
                // IsBusy is set only around the synchronous comparison, so the view model's busy
                // state covers just this step.
                bool isNewerVersionAvailable = IsNewerVersionAvailable();
                viewModel.IsBusy = false;
                _CheckedForNewVersion = true;

                if (isNewerVersionAvailable)
                {
                    bool shouldLaunchAppStore = await UserDialogs.Instance.ConfirmAsync("There is a new version of the App available. Would you like to get it now?", "New version available!", "Update", "Cancel");
                    if (shouldLaunchAppStore)
                    {
                        if (!string.IsNullOrWhiteSpace(appUpdate.AppStoreUrl))
                        {
                            // Opening the store leaves the app running, so clearing the flag lets
                            // the next OnAppearing prompt again if the version is still old.
                            _CheckedForNewVersion = false;
                            Device.OpenUri(new System.Uri(appUpdate.AppStoreUrl));
                        }
                    }
                    else
                    {

                        // Declining the update closes the app, but only when the platform has
                        // registered an ICloseApplication implementation; otherwise nothing
                        // happens.
                        ICloseApplication closer = DependencyService.Get<ICloseApplication>();
                        if (closer != null)
                            closer.closeApplication();
                    }
                }
            }
        }

        /// <summary>
        /// Compares versions as doubles after stripping non-alphanumeric characters from both
        /// versions, e.g. "1.2.3" becomes "123". Returns false when either value
        /// fails to parse or any exception occurs, so a failed check never prompts.
        /// </summary>
        private bool IsNewerVersionAvailable()
        {
            bool isNewerVersionAvailable = false;
            try
            {
                // A missing AppUpdate or VersionNo yields null here, which fails TryParse below
                // and leaves the result false.
                string latestVersionNoStr = LorverelSettings.AppUpdate?.VersionNo?.RemoveAllNonAlphaNumericCharacters();
                var versionRetrievalService = DependencyService.Get<IVersionRetrievalService>();
                string installedVersionNoStr = versionRetrievalService.Version;
                installedVersionNoStr = installedVersionNoStr.RemoveAllNonAlphaNumericCharacters();
                // For example, latest "1.10.0" becomes 1100 and installed "1.9.9" becomes 199, so
                // 1100 > 199 gives true.
                if (double.TryParse(latestVersionNoStr, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out double latestVersionNo) && double.TryParse(installedVersionNoStr, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out double installedVersionNo))
                {
                    isNewerVersionAvailable = latestVersionNo > installedVersionNo;
                }
            }
            catch (Exception e)
            {
                e.Print();
            }

            // Equal versions return false, because the comparison is strictly greater.
            return isNewerVersionAvailable;
        }
    }


}
