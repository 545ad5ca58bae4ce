/*
 * Code-behind for the gallery comments list page that does nothing beyond building its controls
 * from the XAML markup.
 */
using MelriTix.Modules.Libraries.ViewModels;
using MelriTix.Core.Controls;
using MelriTix.Core.Helpers;
using MelriTix.Core.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelriTix.Modules.Libraries.Views
{
    public partial class GallleryViewCommentsListPage
    {
        public GallleryViewCommentsListPage()
        {
            InitializeComponent();

        }
    }
}
