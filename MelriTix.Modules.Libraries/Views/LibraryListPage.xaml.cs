/*
 * Code-behind for the library list page. It builds the XAML layout and passes search bar edits to
 * LibraryListPageViewModel, which either reloads all libraries or filters them by the typed text.
 */
using System;
using Microsoft.AppCenter.Analytics;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MelriTix.Modules.Libraries.ViewModels;

namespace MelriTix.Modules.Libraries.Views
{
    public partial class LibraryListPage : ContentPage
    {
        public LibraryListPage()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception)
            {
                // The exception is rethrown unchanged, so layout errors still reach whoever
                // creates the page.
                throw;
            }
        }
        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            string searchedText = "";
            // A null NewTextValue is treated as the empty string, so the length check below never
            // dereferences null.
            if (e.NewTextValue != null)
                searchedText = e.NewTextValue;

            LibraryListPageViewModel librariesVM = (this.BindingContext as LibraryListPageViewModel);
            // Empty text restores every item of the folder rather than searching for an empty string.
            if (searchedText.Length == 0)
            {
                librariesVM.LoadAllLibraries();
            }
            else
            {
                librariesVM.SearchedResults(searchedText);
            }
        }

       
    }
}
