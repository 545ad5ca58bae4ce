using Xamarin.Forms;

namespace MelriTix.Core.Controls
{
    /// <summary>
    /// Web view for a PDF document; Uri is the document's path or address, read by the platform
    /// renderer that shows it.
    /// </summary>
    public class PDFWebView : WebView
    {
        public static readonly BindableProperty UriProperty = BindableProperty.Create("Uri", typeof(string), typeof(PDFWebView), default(string));

        public string Uri
        {
            get => (string)GetValue(UriProperty);
            set => SetValue(UriProperty, value);
        }
    }
}
