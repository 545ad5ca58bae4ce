using System.Collections.Generic;
using System.Linq;
using MelriTix.Core.Models;
using Prism.Navigation;
using Xamarin.Forms;

namespace MelriTix.Core.Controls.Views
{
    /// <summary>
    /// Swipes through gallery images, one CarouselCell per image. Navigation passes the images
    /// under "images" and the ImageId of the one to open at under "id".
    /// </summary>
    public partial class PelrivikImageCarouselPage : CarouselPage, INavigatingAware
    {
        public PelrivikImageCarouselPage()
        {
            InitializeComponent();
        }

        public void OnNavigatingTo(INavigationParameters parameters)
        {
            parameters.TryGetValue("images", out IEnumerable<GalleryImage> images);
            parameters.TryGetValue("id", out string id);

            Children.Clear();
            foreach (var image in images ?? Enumerable.Empty<GalleryImage>())
            {
                var cell = new CarouselCell(image);
                Children.Add(cell);
                if (image.ImageId == id)
                    CurrentPage = cell;
            }
        }
    }
}
