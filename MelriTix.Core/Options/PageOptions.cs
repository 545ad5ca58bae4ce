/*
 * Page settings with a title, a background image name and a background color that starts as white
 * in both constructors.
 */
using Xamarin.Forms;

namespace MelriTix.Core.Options
{
    public class PageOptions : IPageBaseOptions
    {
        public Color BackgroundColor { get; set; } = Color.White;

        public PageOptions() { }
        public PageOptions(string title)
        {
            Title = title;
        }

        public string Title { get; set; }
        public string BackgroundImage { get; set; }
    }
}
