/*
 * Code-behind for a content page that only loads its XAML-defined layout.
 */
using MelriTix.Core.Helpers;
using MelriTix.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelriTix.Core.Views
{
    public partial class HomePage : ContentPage
    {
        public HomePage()
        {
            InitializeComponent();            
        }
    }
}
