using MelriTix.Core.Controls;
using Xamarin.Forms;

namespace MelriTix.Modules.Inbox.Views
{
    public partial class PDFDetailsPage : ContentPage
    {
        /// <summary>
        /// The content is built in code from the downloaded file path, because the XAML declares
        /// none.
        /// </summary>
        public PDFDetailsPage(string url)
        {
            MyView(url);
        }

        void MyView(string url)
        {
            var pdfWebView = new PDFWebView { Uri = url };
            Content = pdfWebView;
        }
    }
}
