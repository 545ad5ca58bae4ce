/*
 * Code-behind whose constructor only loads the page's XAML markup through InitializeComponent and
 * adds no behaviour of its own.
 */
using FFImageLoading;
using FFImageLoading.Forms;
using MelriTix.Core.ViewModels;
using FFImageLoading.Transformations;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelriTix.Modules.Libraries.Views
{
	public partial class GalleryCommentPage
	{
		public GalleryCommentPage()
		{
			InitializeComponent();
		}
	}
}
