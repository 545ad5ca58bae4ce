/*
 * Code-behind for the sponsors list page. It loads its XAML, reports any loading exception to App
 * Center Crashes, and still finishes constructing the page.
 */
using System;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelriTix.Modules.Contacts.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SponsorsListPage : ContentPage
    {
        public SponsorsListPage()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}
