/*
 * Code-behind for the contact details page. It loads its XAML and, if that throws, prints the
 * exception and still finishes constructing the page.
 */
using MelriTix.Core.Extensions;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelriTix.Modules.Contacts.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactDetailsPage : ContentPage
    {
        public ContactDetailsPage()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {
                ex.Print();
            }
        }
    }
}
