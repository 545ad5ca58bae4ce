/*
 * A WebView subtype that adds no members.
 */
using Xamarin.Forms;

namespace MelriTix.Modules.Inbox.Views
{
    public class BaseUrlWebView : WebView
    {
    }

}
