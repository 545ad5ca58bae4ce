/*
 * Shows a list of posts bound to a typed view model, clears the list selection after each tap, and
 * loads posts for the view model's LibaryId every time the page appears.
 */
using MelriTix.Modules.Libraries.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelriTix.Modules.Libraries.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PostListPage : ContentPage {
        public PostListPage() {
            InitializeComponent();
        }

        public PostListPageViewModel ViewModel {
            // Yields null if the binding context is unset or of another type.
            get => BindingContext as PostListPageViewModel;
            set {
                if (Equals(ViewModel, value))
                    return;

                BindingContext = value;
                base.OnPropertyChanged("ViewModel");
            }
        }

        #region Post Items

        void PostItemsListViewItemSelected(object sender, SelectedItemChangedEventArgs e) {
            // Clearing the selection lets the same item be tapped again.
            PostItemsListView.SelectedItem = null;
        }

        #endregion Post Items

        protected override void OnAppearing() {
            base.OnAppearing();
            if (ViewModel.LibaryId != null) {
                ViewModel.GetPosts(ViewModel.LibaryId);
            }
        }
    }
}
