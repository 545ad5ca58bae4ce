/*
 * Loads the page's XAML markup, then sets CloseWhenBackgroundIsClicked, overriding any value the
 * markup gave it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelriTix.Modules.Libraries.Views
{
    public partial class GalleryAddImagePage
    {
        public GalleryAddImagePage()
        {
            InitializeComponent();
            CloseWhenBackgroundIsClicked = true;
        }
    }
}
