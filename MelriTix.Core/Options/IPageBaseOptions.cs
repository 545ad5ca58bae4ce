/*
 * Base page settings: a title, a background image string and a background colour.
 */
using Xamarin.Forms;

namespace MelriTix.Core.Options
{
    public interface IPageBaseOptions
    {
        string Title { get; set; }
        string BackgroundImage { get; set; }
        Color BackgroundColor { get; set; }
    }
}
