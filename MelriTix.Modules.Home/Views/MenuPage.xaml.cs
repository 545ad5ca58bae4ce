/*
 * Shows the side menu page, filling its name and email labels from stored user info on
 * construction and checking its view model's menu items each time it appears.
 */
using System.Linq;
using MelriTix.Core;
using MelriTix.Modules.Home.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelriTix.Modules.Home.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuPage : ContentPage
    {

        public MenuPage()
        {
            // Must run before the labels are touched, because it creates the named XAML elements.
            InitializeComponent();
            var user = Core.Settings.LorverelSettings.GetUserInfo();
            // A missing user leaves both labels empty.
            userName.Text = user?.FullName;
            userEmail.Text = user?.Email;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            var currentPageViewModel = BindingContext as LorverelAppMasterDetailPageViewModel;
            if (!currentPageViewModel.MenuItems.Any())
            {
            }
        }
    }
}
