/*
 * Downloads a tapped attachment from the backend and opens it, showing a loading indicator
 * meanwhile. On Android, PDF files are pushed onto a PDFDetailsPage; every other file goes to the
 * platform file manager. Any failure hides the indicator and shows a toast chosen by current
 * network access. The navigation callbacks do nothing.
 */
using System;
using System.IO;
using Acr.UserDialogs;
using Prism.Navigation;
using MelriTix.Core.Controls;
using MelriTix.Core.Models;
using MelriTix.Core.Services;
using MelriTix.Core.Settings;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MelriTix.Modules.Inbox.Views
{
    public partial class NotificationDetailsPage : ContentPage, INavigationAware
    {
        public NotificationDetailsPage()
        {
            InitializeComponent();
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
        }

        public void OnNavigatingTo(INavigationParameters parameters)
        {
        }
        
         private async void ItemTapped(object sender, EventArgs e)
        {
            try
            {
                // The tap gesture's parameter must be a StoredFileModel; any other type throws
                // here and ends in the failure toast.
                var args = (TappedEventArgs)e;
                var attachment = (StoredFileModel)args.Parameter;
                UserDialogs.Instance.ShowLoading();
                
                var fileService = DependencyService.Get<IFileManager>();
                var localDownloadService = DependencyService.Get<IDownload>();
                //Get the file from the server
                var url = $"{SheshaSettings.BackendUrl}/StoredFile/Download/{attachment.Id}";
                // A null file name is passed as an empty string.
                var path = await localDownloadService.DownloadFileAsync(url, attachment.FileName ?? "");
                
                // Case-insensitive, so "report.PDF" also opens in the in-app viewer.
                if (Device.RuntimePlatform == Device.Android && Path.GetExtension(path)
                   .Equals(".pdf", StringComparison.CurrentCultureIgnoreCase))
                {
                   await Navigation.PushAsync(new PDFDetailsPage(path) { Title = attachment.FileName });
                }
                else
                {
                    fileService.Open(path, false);
                }

                UserDialogs.Instance.HideLoading();
            }
            catch (Exception)
            {
                // Needed because an exception skips the HideLoading call at the end of the try
                // block.
                UserDialogs.Instance.HideLoading();
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                    UserDialogs.Instance.Toast("No internet");
                else
                    UserDialogs.Instance.Toast("Failed to open a file");
            }
         }
         
    }
}
