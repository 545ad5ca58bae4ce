using System;
using System.Diagnostics;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelriTix.Modules.Events.Views
{
    [XamlCompilation(XamlCompilationOptions.Skip)]
    public partial class EventsListPage : ContentPage
    {
        public EventsListPage()
        {
            try
            {
                // An exception while loading the XAML is written to debug output and thrown on,
                // so the page is not shown with missing content.
                InitializeComponent();
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
                throw;
            }
        }
    }
}
