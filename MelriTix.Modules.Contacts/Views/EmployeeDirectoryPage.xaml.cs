/*
 * Code-behind for the employee directory page. It loads its XAML, and any exception thrown while
 * loading is caught and thrown again, so construction fails.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelriTix.Modules.Contacts.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmployeeDirectoryPage : ContentPage
    {
        public EmployeeDirectoryPage()
        {
            try
            {

                InitializeComponent();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
