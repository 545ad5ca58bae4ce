using System;
using Microsoft.AppCenter.Analytics;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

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
                // A bare throw keeps the original stack trace, so a XAML load failure still fails
                // construction.
                throw;
            }
        }
        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            string searchedText = "";
            // A null NewTextValue counts as empty text.
            if (e.NewTextValue != null)
                searchedText = e.NewTextValue;

            if (searchedText.Length == 0)
            {
            }
            else
            {
            }
        }

       
    }
}
