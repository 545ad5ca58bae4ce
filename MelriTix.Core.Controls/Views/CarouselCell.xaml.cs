/*
 * Content page showing one gallery image with its description. The constructor copies the
 * GalleryImage fields onto the XAML controls. Any exception is reported to App Center instead of
 * being thrown.
 */
using Microsoft.AppCenter.Crashes;
using MelriTix.Core.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelriTix.Core.Controls.Views
{
    public partial class CarouselCell : ContentPage
    {
        public CarouselCell(GalleryImage galleryImage)
        {
            try
            {
                InitializeComponent();

                MainImage.Source = galleryImage.ImageUrlLarge;
                // The image's Source serves as both the loading and the error placeholder. It
                // shows while ImageUrlLarge loads, or stays if that load fails.
                MainImage.LoadingPlaceholder = galleryImage.Source;
                MainImage.ErrorPlaceholder = galleryImage.Source;
                DescriptionLabel.Text = galleryImage.Description;
                MainImage.Aspect = Aspect.AspectFill;

            }
            catch (System.Exception exception)
            {
                // The page is still created, possibly partly filled. For example, a null
                // galleryImage throws right after InitializeComponent, which leaves the controls
                // unset.
                Crashes.TrackError(exception);
            }
        }
    }
}
