/*
 * Code-behind for the library folders page. It builds the XAML layout and passes search bar edits
 * to the bound view model, which reloads all folders or searches by the text.
 */
using System;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MelriTix.Modules.Libraries.ViewModels;

namespace MelriTix.Modules.Libraries.Views
{
    public partial class LibraryFoldersPage : ContentPage
    {
        public LibraryFoldersPage()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception e)
            {
                // The error is reported to App Center and then swallowed, so construction still
                // finishes even if the layout fails to load.
                Crashes.TrackError(e);
            }
        }

        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            string searchedText = "";
            // A null NewTextValue counts as empty, so clearing the bar reloads every folder.
            if (e.NewTextValue != null)
                searchedText = e.NewTextValue;

            LibraryFoldersPageViewModel foldersVM = (this.BindingContext as LibraryFoldersPageViewModel);
            if (searchedText.Length == 0)
            {
                foldersVM.LoadAllFolders();
            }
            else
            {
                foldersVM.SearchedResults(searchedText);
            }
        }
    }
}
