using MelriTix.Modules.UserProfile.Models;
using MelriTix.Modules.UserProfile.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelriTix.Modules.UserProfile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TownPicker : ContentPage
    {
        public TownPicker()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hands the tapped town to the view model's SelectedItemCommand.
        /// </summary>
        private void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            (BindingContext as TownPickerViewModel)?.SelectedItemCommand.Execute(e.Item as Town);
        }
    }
}
