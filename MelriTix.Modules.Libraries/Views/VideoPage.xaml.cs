/*
 * Plays a video passed in through navigation parameters and records the view with the library
 * service. OnNavigatingTo reads the URL from "videoUrl", or from "url" when that key is absent. It
 * sets the player source and page title, subscribes the Prepared and Error handlers, and posts a
 * download audit. When the player reports it is prepared, the loading indicator is closed and
 * playback starts. OnNavigatedFrom stops the player, forces an orientation based on the device
 * idiom and clears the player reference.
 */
namespace MelriTix.Modules.Libraries.Views
{
    using Acr.UserDialogs;
    using Microsoft.AppCenter.Crashes;
    using Prism.Navigation;
    using MelriTix.Core;
    using MelriTix.Core.Controls.Views;
    using MelriTix.Core.Extensions;
    using MelriTix.Modules.Libraries.Helpers;
    using MelriTix.Modules.Libraries.Models;
    using MelriTix.Modules.Libraries.Services;
    using System;
    using System.Linq;
    using Unity;
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VideoPage : ContentPage, INavigationAware
    {
        #region Props

        IUnityContainer unityContainer;

        ILibraryService dataService;

        /// <summary>
        /// Both property setters skip the assignment and the change notification when the new value
        /// equals the current one.
        /// </summary>
        IUnityContainer _unityContainer
        {
            get => unityContainer;
            set
            {
                if (Equals(unityContainer, value)) return;

                unityContainer = value;
                OnPropertyChanged();
            }
        }

        ILibraryService _dataService
        {
            get => dataService;
            set
            {
                if (Equals(dataService, value)) return;

                dataService = value;
                OnPropertyChanged();
            }
        }

        #endregion

        public VideoPage(IUnityContainer unityContainer)
        {
            InitializeComponent();
            this._unityContainer = unityContainer;
            // The library service is resolved once from the injected container; OnNavigatingTo
            // uses it to post the audit.
            this._dataService = _unityContainer.Resolve<ILibraryService>();
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
            if (videoPlayer != null)
                videoPlayer.Stop();

            // Phones are forced back to portrait when leaving the page; every other idiom is
            // forced to landscape.
            if (Device.Idiom == TargetIdiom.Phone)
            {
                DependencyService.Resolve<Core.Interfaces.IOrientationHandler>().ForcePortrait();
            }
            else
            {
                DependencyService.Resolve<Core.Interfaces.IOrientationHandler>().ForceLandscape();
            }

            videoPlayer = null;
        }


        public void OnNavigatingTo(INavigationParameters parameters)
        {
            string url;

            // "videoUrl" takes precedence over "url"; if neither key exists, url stays null and
            // the error alert is shown.
            if (parameters.ContainsKey("videoUrl"))
                url = (string)parameters["videoUrl"];
            else
                parameters.TryGetValue("url", out url);

            // Null, empty or whitespace URLs skip the player setup and the audit, and only the
            // alert below runs.
            if (url != null && !string.IsNullOrWhiteSpace(url))
            {
                //append access token
                if (!url.Contains("access_token"))
                {
                    // Trailing '?' characters are trimmed before WithAccessToken is applied, so
                    // "…/clip.mp4?" is passed on as "…/clip.mp4". URLs that already contain
                    // "access_token" are left as they are.
                    url = url.TrimEnd('?').WithAccessToken();
                }

                var title = (string)parameters["title"];

                if (!string.IsNullOrWhiteSpace(url))
                {
                    videoPlayer.Source = url;
                    // A null title falls back to "Video", so the audit's LibraryItemName below is
                    // never null on this path.
                    Title = title ?? "Video";
                }

                // The handlers are subscribed each time this method runs with a usable URL.
                videoPlayer.Prepared += VideoPlayer_Prepared;
                videoPlayer.Error += VideoPlayer_Error;

                // FileName takes the raw title parameter, while LibraryItemName takes the page
                // Title set above. The target flag depends on whether the settings mark the user
                // as external.
                var download = new LibraryDownloadAudit
                {
                    DownloadDate = DateTime.Now,
                    FileName = title,
                    TargetFlags = Core.Settings.SheshaSettings.IsExternalUser ? (long)TargetFlags.ExternalUser : (long)TargetFlags.Employee,
                    LibraryItemName = this.Title
                };

                _dataService.PostLibraryDownloadAudit(download);
            }
            else
            {
				UserDialogs.Instance.Alert("An error occured opening the video");
            }
        }

        void VideoPlayer_Error(object sender, Core.Helpers.PlayerErrorEventArgs e)
        {
			UserDialogs.Instance.Alert("An error occured trying to play the video");
        }

        void VideoPlayer_Prepared(object sender, EventArgs e)
        {
            // Loading() returns a dialog handle that is disposed at once, which closes the loading
            // indicator before playback starts.
            UserDialogs.Instance.Loading().Dispose();
            videoPlayer.Play();

            // The success message is shown for 2000 ms.
            UserDialogs.Instance.ShowSuccess("Video ready to play", 2000);
        }

        /// <summary>
        /// All setup is done in OnNavigatingTo, so nothing is left to do here.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
        }
    }
}
