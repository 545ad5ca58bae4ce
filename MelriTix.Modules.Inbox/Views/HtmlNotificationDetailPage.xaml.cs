/*
 * Shows one notification in a web view and lists its attachments. OnNavigatingTo loads the
 * notification from the "notification" or "id" parameter and marks it opened through the inbox
 * service. On the first navigation only, it loads either the external URL or the message wrapped
 * in BaseHtml, and fills the attachment list. Tapping an attachment downloads it and then opens it
 * in the PDF page or the platform file opener.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MelriTix.Core.Extensions;
using MelriTix.Core.Interfaces;
using MelriTix.Core.Services;
using Prism.Navigation;
using MelriTix.Modules.Inbox.Services;
using MelriTix.Core.Models;
using Unity;
using MelriTix.Core.Controls;
using MelriTix.Core.Settings;
using Acr.UserDialogs;
using FormsToolkit;
using Xamarin.Essentials;

namespace MelriTix.Modules.Inbox.Views
{ 
    [XamlCompilation(XamlCompilationOptions.Skip)]
    public partial class HtmlNotificationDetailPage : ContentPage, INavigationAware
    {
        private readonly IUnityContainer _unityContainer;
        private readonly IInboxService _dataService;
        private BaseUrlWebView _browser;
        /// <summary>
        /// Raises property change only when a different view is assigned. The constructor builds
        /// the view and adds it to the myWebview layout.
        /// </summary>
        public BaseUrlWebView Browser
        {
            get => _browser;
            set
            {
                if (Equals(_browser, value)) return;
                _browser = value;
                OnPropertyChanged(nameof(Browser));
            }

        }

        /// <summary>
        /// Reused across navigations. Its BaseUrl comes from the platform IBaseUrl service, so the
        /// relative stylesheet and script links in BaseHtml resolve against it.
        /// </summary>
        private readonly HtmlWebViewSource htmlSource;

        /// <summary>
        /// Guards the one-time setup of the web source and attachments. The setup is skipped if
        /// this page instance is navigated to again.
        /// </summary>
        private bool Initialised = false;

        public HtmlNotificationDetailPage(IUnityContainer unityContainer)
        {
            InitializeComponent();
            _unityContainer = unityContainer;
            _dataService = _unityContainer.Resolve<IInboxService>();

            // Stays hidden unless OnNavigatingTo finds at least one attachment.
            attachmentStackLayout.IsVisible = false;

            htmlSource = new HtmlWebViewSource();

            // update this baseurl to reflect the location of your html file
            htmlSource.BaseUrl = DependencyService.Get<IBaseUrl>().Get();

            Browser = new BaseUrlWebView()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(5, 0, 5, 0),
            };
            myWebview.VerticalOptions = LayoutOptions.FillAndExpand;
            myWebview.Children.Add(Browser);
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// Null until OnNavigatingTo runs, which is why OnAppearing checks it.
        /// </summary>
        private Notification notification;


        async public void OnNavigatingTo(INavigationParameters parameters)
        {
            if (parameters.ContainsKey("notification"))
                notification = (Notification)parameters["notification"];

            // If both keys are given, the notification fetched by id replaces the one passed in.
            // One of the two keys must be present, or notification is still null below.
            if (parameters.ContainsKey("id"))
            {
                var id = parameters.GetValue<string>("id");
                notification = await _dataService.GetNotificationAsync(id.ToGuid());
            }

            // Saved only while it is unopened, so a repeat visit does not write again. Opened is
            // set before saving so the stored copy records it.
            if (!notification.Opened) 
            {
                notification.Opened = true;
                await _dataService.SaveNotificationAsync(notification);
                notification.Opened = true;
            }

            Title = notification.Title;

            if (!Initialised)
            {
                // The HTML is built even when an external URL is shown instead.
                htmlSource.Html = BaseHtml(notification.Message);
                // A non-empty ExternalUrl takes precedence over the message body.
                if (!string.IsNullOrEmpty(notification.ExternalUrl))
                {
                    Browser.Source = new UrlWebViewSource() { Url = notification.ExternalUrl };
                }
                else 
                {
                    Browser.Source = htmlSource;
                }
                // The items are copied into a new list for the attachment list;
                // notification.Attachments must not be null, or the foreach throws.
                List<Core.Models.StoredFileModel> attachments = new List<Core.Models.StoredFileModel>();
                foreach (var attachment in notification.Attachments)
                {
                    attachments.Add(attachment);
                }
                if (attachments?.Count > 0)
                {
                    myAttachments.ItemsSource = attachments;
                    attachmentStackLayout.IsVisible = true;
                }
                else
                {
                    // With no attachments the row is collapsed to zero height, so the web view
                    // gets the space.
                    attachmentRow.Height = 0;
                }
                Initialised = true;
            }
            // Sent after every navigation, including repeat ones that skip the setup.
            MessagingService.Current.SendMessage("showIsBusy");
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The toolbar is emptied each time the page appears, and the title is reapplied from
            // the loaded notification.
            ToolbarItems.Clear();
            if (notification != null)
                Title = notification.Title;
        }


        /// <summary>
        /// Places body as-is, with no encoding, inside a div of class mdl-layout__container in a
        /// fixed page shell. For example, "&lt;p&gt;Hi&lt;/p&gt;" becomes that div's content, so
        /// the message's markup is rendered by the web view.
        /// </summary>
        public string BaseHtml(string body)
        {
            return $@"<html lang=""en"">
<head>
    <meta charset=""utf-8"" />
    <meta http-equiv=""X-UA-Compatible"" content=""IE=edge"" />
    <meta name=""description"" content=""A front-end template that helps you build fast, modern mobile web apps."" />
    <meta name=""viewport"" content=""width=device-width, initial-scale=1.0, minimum-scale=1.0"" />
    <title>Material Design Lite</title>

    <!-- Add to homescreen for Chrome on Android -->
    <meta name=""mobile-web-app-capable"" content=""yes"" />

    <!-- Add to homescreen for Safari on iOS -->
    <meta name=""apple-mobile-web-app-capable"" content=""yes"" />
    <meta name=""apple-mobile-web-app-status-bar-style"" content=""black"" />
    <meta name=""apple-mobile-web-app-title"" content=""Material Design Lite"" />
    <link rel=""apple-touch-icon-precomposed"" href=""images/ios-desktop.png"" />

    <!-- Tile icon for Win8 (144x144 + tile color) -->
    <meta name=""msapplication-TileColor"" content=""#3372DF"" />

    <link rel=""shortcut icon"" href=""images/favicon.png"" />

    <!-- SEO: If your mobile URL is different from the desktop URL, add a canonical link to the desktop page https://developers.google.com/webmasters/smartphone-sites/feature-phones -->
    <!--
    <link rel=""canonical"" href=""http://www.example.com/"">
    -->

    <link rel=""stylesheet"" href=""https://fonts.googleapis.com/css?family=Roboto:regular,bold,italic,thin,light,bolditalic,black,medium&amp;lang=en"" />
    <link rel=""stylesheet"" href=""https://fonts.googleapis.com/icon?family=Material+Icons"" />
    <link rel=""stylesheet"" href=""material.teal-red.min.css"" />
    <link rel=""stylesheet"" href=""styles.css"" />

 

</head>
<body>
    <div class=""mdl-layout__container"">
    {body}
    </div>
   
    <script src=""material.min.js"">
    </script>
</body>
</html>";
        }
        /// <summary>
        /// The tap's Parameter must be a StoredFileModel; any other value makes the cast throw into
        /// the catch block.
        /// </summary>
        private async void ItemTapped(object sender, EventArgs e)
        {
            try
            {
                var args = (TappedEventArgs)e;
                var attachment = (Core.Models.StoredFileModel)args.Parameter;

                UserDialogs.Instance.ShowLoading();

                var fileService = DependencyService.Get<IFileManager>();
                var localDownloadService = DependencyService.Get<IDownload>();

                // The download URL is BackendUrl followed by /StoredFile/Download/ and the
                // attachment Id.
                var url = $"{SheshaSettings.BackendUrl}/StoredFile/Download/{attachment.Id}";

                // A null FileName is passed on as an empty string.
                var path = await localDownloadService.DownloadFileAsync(url, attachment.FileName ?? "");
                // if we are on an Android device and we are opening a pdf we open it in our Native viewer
                if (Device.RuntimePlatform == Device.Android &&
                    System.IO.Path.GetExtension(path).Equals(".pdf", StringComparison.CurrentCultureIgnoreCase))
                {
                    await Navigation.PushAsync(new PDFDetailsPage(path) { Title = attachment.FileName });
                }
                else
                {
                    fileService.Open(path);
                }
                // The loading dialog is hidden on both the success path and the failure path.
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
                ex.Print();
                // The toast is chosen by current connectivity. Any failure while offline reads "No
                // internet", even if the network was not the cause.
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    UserDialogs.Instance.Toast("No internet");
                }
                else
                {
                    UserDialogs.Instance.Toast("Failed to open a file");
                }
            }
        }
    }
}
