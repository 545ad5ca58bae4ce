using MelriTix.Modules.Libraries.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelriTix.Modules.Libraries.Views.Templates
{
    /// <summary>
    /// Picks a view for each library item in the content list, with a separate view for PDF and web
    /// page content.
    /// </summary>
    public class MyDataTemplateSelector : DataTemplateSelector
    {

        /// <summary>
        /// The template for displaying Pdf Content.
        /// </summary>
        private readonly DataTemplate pdfDataTemplate;

        /// <summary>
        /// The template for displaying WebPage Content.
        /// </summary>
        private readonly DataTemplate webPageDataTemplate;

        /// <summary>
        /// The template for displaying the Video Content.
        /// </summary>
        private readonly DataTemplate videoDataTemplate;

        /// <summary>
        /// Each template is built once and reused on every selection, so the same item type always
        /// gets the same template instance.
        /// </summary>
        public MyDataTemplateSelector()
        {
            // Retain instances!
            pdfDataTemplate = new DataTemplate(typeof(PdfContentView));
            webPageDataTemplate = new DataTemplate(typeof(WebPageContentView));
            videoDataTemplate = new DataTemplate(typeof(VideoContentView));
        }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Items must be LibraryItem instances; any other item leaves libraryItem null.
            var libraryItem = item as LibraryItem;

            // Select template based on the type of the Library Item's content type.
            switch ((ContentType?)libraryItem.LibraryContentType)
            {
                case ContentType.Pdf:
                    return pdfDataTemplate;
                case ContentType.WebPage:
                    return webPageDataTemplate;
                // A null content type also lands here, so it is shown as a video.
                default:
                    return videoDataTemplate;
            }
        }
    }
}
