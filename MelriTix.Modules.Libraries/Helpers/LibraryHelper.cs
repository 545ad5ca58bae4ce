using MelriTix.Core.Settings;
using MelriTix.Modules.Libraries.Models;
using System;

namespace MelriTix.Modules.Libraries.Helpers
{
    /// <summary>
    /// Where a library content opens and which icon it shows when it has none of its own.
    /// </summary>
    public static class LibraryHelper
    {
        /// <summary>
        /// LibraryContent.Type of a folder; any other type is an item.
        /// </summary>
        private const int FolderType = 1;

        /// <summary>
        /// The route of a library content, with the parameters its page reads. A folder opens the
        /// page named by its DefaultMobileRenderer (FolderListPage when blank); an item opens by its
        /// LibraryContentType: a PDF in PdfViewPage, a web page in WebViewPage, a video in
        /// VideoPage; anything else shows PlaceholderPage.
        /// </summary>
        public static string GetPageUrl(this LibraryContent item)
        {
            var id = Uri.EscapeDataString(item.Id ?? "");
            var title = Uri.EscapeDataString(item.Name ?? "");
            var url = Uri.EscapeDataString(item.ContentUrl ?? "");

            if (item.Type == FolderType)
            {
                var page = string.IsNullOrWhiteSpace(item.DefaultMobileRenderer) ? "FolderListPage" : item.DefaultMobileRenderer;
                // The post list reads its title from LibraryTitle.
                return page == "PostListPage"
                    ? $"{page}?id={id}&LibraryTitle={title}"
                    : $"{page}?id={id}&title={title}";
            }

            switch ((ContentType?)item.LibraryContentType)
            {
                case ContentType.Pdf:
                    return $"PdfViewPage?id={id}";
                case ContentType.WebPage:
                    return $"WebViewPage?url={url}&title={title}";
                case ContentType.Video:
                    return $"VideoPage?url={url}&title={title}";
                default:
                    return $"PlaceholderPage?title={title}";
            }
        }

        /// <summary>
        /// Font icon for a library content without an icon of its own.
        /// </summary>
        public static char GetDefaultIcon(LibraryContent item)
        {
            if (item.Type == FolderType)
                return '\uf07c';

            switch ((ContentType?)item.LibraryContentType)
            {
                case ContentType.Pdf:
                    return '\uf1c1';
                case ContentType.WebPage:
                    return '\uf0ac';
                case ContentType.Video:
                    return '\uf03d';
                case ContentType.Image:
                    return '\uf03e';
                default:
                    return '\uf15b';
            }
        }

        /// <summary>
        /// The link with the session token added to its query: after '&' when the link has a
        /// query already, else after '?'.
        /// </summary>
        public static string WithAccessToken(this string url)
        {
            return url + (url.Contains("?") ? "&" : "?") + "access_token=" + LorverelSettings.Token;
        }
    }
}
