using FFImageLoading;
using FFImageLoading.Forms;
using ModuleExtentions.Utilities.Image;
using MelriTix.Core.ViewModels;
using MelriTix.Modules.Libraries.Providers;
using MelriTix.Utilities.Sqlite;
using FFImageLoading.Transformations;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelriTix.Modules.Libraries.Views
{
	public partial class GalleryCommentPage
	{
		/// <summary>
		/// Closing on background tap and the two-way Comment binding are set in the XAML.
		/// </summary>
		public GalleryCommentPage()
		{
			InitializeComponent();
		}
	}
}
