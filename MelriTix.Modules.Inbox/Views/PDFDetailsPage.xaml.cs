using MelriTix.Core.Controls;
using Prism.Navigation;
using Unity;
using Xamarin.Forms;

namespace MelriTix.Modules.Inbox.Views
{
    public partial class PDFDetailsPage : ContentPage, INavigatingAware
    {
        /// <summary>
        /// For navigation by name, with the file's path or address as the "url" parameter.
        /// </summary>
        [InjectionConstructor]
        public PDFDetailsPage()
        {
        }

        /// <summary>
        /// The content is built in code from the downloaded file path, because the XAML declares
        /// none.
        /// </summary>
        public PDFDetailsPage(string url)
        {
            ShowDocument(url);
        }

        public void OnNavigatingTo(INavigationParameters parameters)
        {
            if (parameters.ContainsKey("url"))
                ShowDocument(parameters.GetValue<string>("url"));
        }

        void ShowDocument(string url)
        {
            var pdfWebView = new PDFWebView { Uri = url };
            Content = pdfWebView;
        }
    }
}
